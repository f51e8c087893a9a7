// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not rebuilt): lifecycle messages found by name through
// reflection (private too, most derived), coroutines and Invoke/InvokeRepeating by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Message methods are found once per script type and cached for the whole process. Update,
    /// LateUpdate and FixedUpdate are bound when the behaviour is attached: a void method becomes a
    /// direct delegate, and any other return type is called through MethodInfo.Invoke on every
    /// call.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal Messages _msgs;
        internal Action _update, _lateUpdate, _fixedUpdate;
        internal bool _started;

        public MonoBehaviour() => _msgs = Messages.For(GetType());

        internal override int ExecutionOrder => _msgs.Order;
        internal override void EngineAttach()
        {
            _update = Bind(_msgs.Update); _lateUpdate = Bind(_msgs.LateUpdate); _fixedUpdate = Bind(_msgs.FixedUpdate);
            Engine.AddBehaviour(this);
        }
        Action Bind(MethodInfo m) => m == null ? null : m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), this) : () => m.Invoke(this, null);
        internal override void EngineAwake() => Send(_msgs.Awake);
        internal override void EngineEnable() => Send(_msgs.OnEnable);
        internal override void EngineDisable() => Send(_msgs.OnDisable);
        internal override void EngineDestroy() => Send(_msgs.OnDestroy);
        internal override void EngineDetach()
        {
            Engine.RemoveRef(Engine.Behaviours, this);
            Coroutine.StopAll(this);
            Engine.CancelInvokes(this, null);
        }
        internal void EngineStart()
        {
            _started = true;
            if (_msgs.Start == null) return;
            if (Engine.Call(() => _msgs.Start.Invoke(this, null), out var r) && r is IEnumerator e) StartCoroutine(e);
        }

        internal object Send(MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            Engine.Call(() => m.Invoke(this, args.Length == 0 ? null : args), out var r);
            return r;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Method(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return routine == null ? null : Coroutine.Start(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) => Coroutine.StopWhere(this, c => c._routine == routine);
        public void StopCoroutine(string methodName) => Coroutine.StopWhere(this, c => c._methodName == methodName);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName ?? "");
    }

    // The lifecycle methods a script type declares, found once per type.
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> _cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy,
            OnTriggerEnter, OnTriggerExit, OnApplicationPause, OnApplicationQuit;
        public int Order;

        public static Messages For(Type t)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(t, out var m)) return m;
                m = new Messages
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                    LateUpdate = Find(t, "LateUpdate"), FixedUpdate = Find(t, "FixedUpdate"), OnDisable = Find(t, "OnDisable"),
                    OnDestroy = Find(t, "OnDestroy"), OnTriggerEnter = Find(t, "OnTriggerEnter", typeof(Collider)),
                    OnTriggerExit = Find(t, "OnTriggerExit", typeof(Collider)), OnApplicationPause = Find(t, "OnApplicationPause", typeof(bool)),
                    OnApplicationQuit = Find(t, "OnApplicationQuit"),
                    Order = (Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true) as DefaultExecutionOrder)?.order ?? 0
                };
                return _cache[t] = m;
            }
        }

        static MethodInfo Find(Type t, string name, params Type[] args)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        // A method by name for Invoke/StartCoroutine(string): most derived, any access, with the given parameter count.
        public static MethodInfo Method(Type type, string name, int argCount)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name, argCount), out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
                if (found == null && argCount == 1) found = Method(type, name, 0);
                return _methods[(type, name, argCount)] = found;
            }
        }
    }
}
