// Stand-in for Unity's UnityEngine.GameObject (engine not rebuilt): components, active state with OnEnable/OnDisable
// propagation through the hierarchy, layer, tag and scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal readonly Transform _transform;
        internal bool _activeSelf = true, _activeInHierarchy = true, _dying;
        internal SceneData _scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _scene = SceneManager.ActiveData;
            Engine.Objects.Add(this);
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (components == null) return;
            var added = new List<Component>();
            foreach (var t in components) added.Add(Attach(t));
            foreach (var c in added) Engine.Sync(c);
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted and stored here. Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeInHierarchy;
        public Scene scene => new Scene(_transform.root.gameObject._scene);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            UpdateActive();
        }

        internal void UpdateActive()
        {
            var p = _transform._parent;
            bool now = _activeSelf && !_dying && (p == null || p._gameObject._activeInHierarchy);
            if (now == _activeInHierarchy) return;
            _activeInHierarchy = now;
            if (!now) Coroutine.StopAllOn(this);
            foreach (var c in _components.ToArray()) Engine.Sync(c);
            foreach (var ch in _transform._children.ToArray()) ch._gameObject.UpdateActive();
        }

        internal Component Attach(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("AddComponent: " + t + " is not a concrete Component");
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) Engine.Sync(Attach(rt));
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c._gameObject = this;
            c._seq = ++Engine.Seq;
            _components.Add(c);
            c.EngineAttach();
        }

        // Calls the named method (any access, no parameters) on every MonoBehaviour of this object.
        public void SendMessage(string methodName)
        {
            // Nothing is logged when no MonoBehaviour has the method. Unity's SendMessage requires
            // a receiver by default and logs an error in that case.
            foreach (var c in _components.ToArray())
                if (c is MonoBehaviour b) Messages.Method(b.GetType(), methodName, 0)?.Invoke(b, null);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = Attach(componentType);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in _components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in _components) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (var c in _components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !_activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var ch in _transform._children)
                if ((c = ch._gameObject.GetComponentInChildren(type, includeInactive)) != null) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !_activeInHierarchy) return;
            foreach (var c in _components) if (c is T t) l.Add(t);
            foreach (var ch in _transform._children) ch._gameObject.Collect(l, includeInactive);
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = _transform; t != null; t = t._parent)
                if (includeInactive || t._gameObject._activeInHierarchy)
                {
                    var c = t._gameObject.GetComponent(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            return default;
        }
    }
}
