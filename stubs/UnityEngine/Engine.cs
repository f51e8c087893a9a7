// Stand-in for Unity's player loop (engine not rebuilt; Engine is a stand-in-only class): the host's entry that
// steps frames (physics, Start, Update, coroutines, Invoke, LateUpdate, end of frame, destroys, scene loads),
// runs the scene builders it registered, and resets every static state between runs. Also Unity's Time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action Resetting;
        public static event Action<float> Updated;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static int Seq, Suspend;
        internal static bool InStep, EndOfFrame;
        static readonly List<(Object obj, double due)> _destroys = new List<(Object, double)>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static double _fixedAccumulator;

        sealed class InvokeEntry { public MonoBehaviour Owner; public string Name; public double At; public float Rate; }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        public static void Reset()
        {
            InStep = EndOfFrame = false;
            Suspend = 0;
            for (int i = 0; i < 10 && Objects.Count > 0; i++)
                foreach (var go in Objects.ToArray()) if (go._transform._parent == null) DestroyNow(go);
            Objects.Clear(); Behaviours.Clear(); _destroys.Clear(); _invokes.Clear(); Coroutine.All.Clear();
            Collider.All.Clear(); Rigidbody.All.Clear(); Camera.All.Clear(); AudioSource.All.Clear(); ParticleSystem.All.Clear();
            _fixedAccumulator = 0;
            SceneManager.ResetAll();
            Time.ResetAll(); Input.ResetAll(); PlayerPrefs.DeleteAll(); Screen.ResetAll(); Application.ResetAll();
            Physics.ResetAll(); AudioListener.volume = 1f; Resources.ResetAll();
            // Seeds Random with 0 on every reset, so runs repeat; Unity starts each run from a
            // seed that varies.
            Random.InitState(0);
            Resetting?.Invoke();
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            if (InStep) throw new InvalidOperationException("Engine.Step called inside a frame");
            InStep = true;
            try
            {
                Time.BeginFrame(deltaTime);
                Input.BeginFrame();
                AudioSource.Advance(deltaTime);
                ParticleSystem.Advance(Time.deltaTime);
                _fixedAccumulator += Time.deltaTime;
                while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-7 && Time.fixedDeltaTime > 0)
                {
                    _fixedAccumulator -= Time.fixedDeltaTime;
                    Time.InFixed = true;
                    try
                    {
                        foreach (var b in Behaviours.ToArray()) if (b._running && b._started && b._fixedUpdate != null) Call(b._fixedUpdate);
                        Physics.Simulate(Time.fixedDeltaTime);
                    }
                    finally { Time.InFixed = false; }
                }
                foreach (var b in Behaviours.ToArray()) if (b._running && !b._started && !b._destroyed) b.EngineStart();
                foreach (var b in Behaviours.ToArray()) if (b._running && b._started && b._update != null) Call(b._update);
                Coroutine.Resume(Coroutine.Wait.Frame);
                RunInvokes();
                Raise(Updated, Time.deltaTime);
                foreach (var b in Behaviours.ToArray()) if (b._running && b._started && b._lateUpdate != null) Call(b._lateUpdate);
                EndOfFrame = true;
                Coroutine.Resume(Coroutine.Wait.EndOfFrame);
                // Pending destroys run after the end-of-frame coroutines here, while Unity
                // completes them before rendering and so before WaitForEndOfFrame resumes; those
                // coroutines can still see objects destroyed this frame.
                ProcessDestroys();
                EndOfFrame = false;
                InStep = false;
                SceneManager.LoadPending();
            }
            finally
            {
                InStep = EndOfFrame = false;
                Input.EndFrame();
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < n; i++) Step(deltaTime);
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float deltaTime = 1f / 60f)
        {
            if (condition()) return true;
            int n = (int)Math.Ceiling(maxSeconds / deltaTime - 1e-4);
            for (int i = 0; i < n; i++)
            {
                Step(deltaTime);
                if (condition()) return true;
            }
            return false;
        }

        // Sends OnApplicationPause(paused) to every awake script, as the OS does when the app goes to the background.
        public static void SendApplicationPause(bool paused) => Broadcast(m => m._msgs.OnApplicationPause, paused);

        internal static void Broadcast(Func<MonoBehaviour, MethodInfo> message, params object[] args)
        {
            foreach (var b in Behaviours.ToArray())
                if (b._awoken && !b._destroyed) b.Send(message(b), args);
        }

        internal static bool Call(Func<object> f, out object result)
        {
            try { result = f(); return true; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            result = null;
            return false;
        }
        static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        // Removes by reference (Object.Equals treats any two destroyed objects as equal, as Unity's does).
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        // Calls each handler on its own; an exception is logged as Unity does and the others still run.
        internal static void Raise<T>(Action<T> handlers, T arg)
        {
            if (handlers == null) return;
            foreach (Action<T> h in handlers.GetInvocationList()) Call(() => h(arg));
        }

        internal static void AddBehaviour(MonoBehaviour b)
        {
            int lo = 0, hi = Behaviours.Count, o = b._msgs.Order;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                var m = Behaviours[mid];
                if (m._msgs.Order < o || m._msgs.Order == o && m._seq < b._seq) lo = mid + 1; else hi = mid;
            }
            Behaviours.Insert(lo, b);
        }

        // Brings a component's lifecycle in line with its object's active state and its enabled flag
        // (Awake once when first active, then OnEnable/OnDisable). Nothing runs while a scene is being built.
        internal static void Sync(Component c)
        {
            if (Suspend > 0 || c._destroyed || c is Transform) return;
            var go = c._gameObject;
            if (go._activeInHierarchy && !c._awoken)
            {
                c._awoken = true;
                c.EngineAwake();
                if (c._destroyed) return;
            }
            bool run = go._activeInHierarchy && c.EnabledFlag && c._awoken;
            if (run == c._running) return;
            c._running = run;
            if (run) c.EngineEnable(); else c.EngineDisable();
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go._components.ToArray()) Sync(c);
            foreach (var ch in go._transform._children.ToArray()) SyncTree(ch._gameObject);
        }

        // After a scene build: wakes every component that should run, in DefaultExecutionOrder, then creation order.
        internal static void SyncAll()
        {
            var list = new List<Component>();
            foreach (var go in Objects)
                foreach (var c in go._components)
                    if (!(c is Transform) && (go._activeInHierarchy && !c._awoken || c._running != (go._activeInHierarchy && c.EnabledFlag)))
                        list.Add(c);
            list.Sort((a, b) => a.ExecutionOrder != b.ExecutionOrder ? a.ExecutionOrder.CompareTo(b.ExecutionOrder) : a._seq.CompareTo(b._seq));
            foreach (var c in list) Sync(c);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            _destroys.Add((obj, Time._time + Math.Max(0f, t)));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100 && _destroys.Count > 0; guard++)
            {
                var due = _destroys.FindAll(d => d.due <= Time._time + 1e-6);
                if (due.Count == 0) return;
                _destroys.RemoveAll(d => d.due <= Time._time + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed (" + t.name + ").");
                    return;
                case GameObject go: DestroyObject(go); return;
                case Component c:
                    var owner = c._gameObject;
                    if (c._running) { c._running = false; c.EngineDisable(); }
                    if (c._awoken && !c._destroyed) c.EngineDestroy();
                    Remove(c);
                    RemoveRef(owner._components, c);
                    return;
                default: obj._destroyed = true; return;
            }
        }

        static void DestroyObject(GameObject go)
        {
            if (go._dying) return;
            var tree = new List<GameObject>();
            Gather(go, tree);
            foreach (var g in tree) g._dying = true;
            go.UpdateActive();
            tree.Clear();
            Gather(go, tree);
            foreach (var g in tree)
                foreach (var c in g._components.ToArray())
                    if (c._awoken && !c._destroyed) { c._awoken = false; c.EngineDestroy(); }
            if (go._transform._parent != null) RemoveRef(go._transform._parent._children, go._transform);
            go._transform._parent = null;
            tree.Clear();
            Gather(go, tree);
            foreach (var g in tree)
            {
                foreach (var c in g._components) Remove(c);
                g._destroyed = true;
                RemoveRef(Objects, g);
            }
        }
        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var c in go._transform._children) Gather(c._gameObject, into);
        }
        static void Remove(Component c)
        {
            if (c._destroyed) return;
            c._destroyed = true;
            c.EngineDetach();
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate) =>
            _invokes.Add(new InvokeEntry { Owner = owner, Name = name, At = Time._time + time, Rate = rate });
        internal static void CancelInvokes(MonoBehaviour owner, string name) =>
            _invokes.RemoveAll(i => i.Owner == (object)owner && (name == null || i.Name == name));
        static void RunInvokes()
        {
            foreach (var i in _invokes.ToArray())
            {
                if (Time._time + 1e-6 < i.At || !_invokes.Contains(i)) continue;
                if (i.Rate >= 0) i.At += i.Rate; else _invokes.Remove(i);
                var m = Messages.Method(i.Owner.GetType(), i.Name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Name + " couldn't be called.");
                else i.Owner.Send(m);
            }
        }
    }

    public static class Time
    {
        internal static double _time, _unscaledTime;
        internal static bool InFixed;
        static float _deltaTime, _unscaledDeltaTime;
        /// <summary>
        /// Returns the frame time even inside FixedUpdate, where Unity returns Time.fixedTime
        /// instead.
        /// </summary>
        public static float time => (float)_time;
        public static float deltaTime => InFixed ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            _unscaledDeltaTime = dt;
            // No cap is applied here, whereas Unity clamps deltaTime to Time.maximumDeltaTime (a
            // third of a second by default), so a long dt passes through whole.
            _deltaTime = dt * timeScale;
            _time += _deltaTime;
            _unscaledTime += dt;
        }
        internal static void ResetAll()
        {
            _time = _unscaledTime = 0; _deltaTime = _unscaledDeltaTime = 0; frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f; InFixed = false;
        }
    }
}
