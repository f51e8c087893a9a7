// Stand-in for Unity's UnityEngine.Component and Behaviour (engine not rebuilt): attachment to a GameObject,
// the GetComponent family and the enabled flag with OnEnable/OnDisable.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal int _seq;
        internal bool _awoken, _running;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        /// <summary>
        /// An undefined tag just compares unequal here, while Unity reports an error for a tag
        /// missing from its tag list.
        /// </summary>
        public bool CompareTag(string t) => _gameObject.tag == t;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);

        // Engine hooks (stand-in only): the engine calls these; MonoBehaviour maps them to the script's messages.
        internal virtual bool EnabledFlag => true;
        internal virtual int ExecutionOrder => 0;
        internal virtual void EngineAttach() { }
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
        internal virtual void EngineDetach() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Sync(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && _gameObject != null && _gameObject._activeInHierarchy;
        internal override bool EnabledFlag => m_Enabled;
    }
}
