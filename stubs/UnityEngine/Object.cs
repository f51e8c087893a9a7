// Stand-in for Unity's UnityEngine.Object (engine not rebuilt): identity, Unity's null for destroyed objects,
// Destroy at the end of the frame, Instantiate (prefab copies), DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps only root objects through DontDestroyOnLoad and warns when given a child. Here a
    /// child or its component moves its whole root hierarchy into the kept scene instead.
    /// </summary>
    public class Object
    {
        static int _nextId;
        int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public int GetInstanceID() => _id;

        internal static bool Alive(Object o) => (object)o != null && !o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            c._id = ++_nextId;
            c._name = _name + "(Clone)";
            return c;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go)) go.transform.root.gameObject._scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object => Prefabs.Copy(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Prefabs.Copy(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Prefabs.Copy(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Prefabs.Copy(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Find(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var l = new List<T>();
            foreach (var o in Find(typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
        public static Object FindObjectOfType(Type type) { foreach (var o in Find(type)) return o; return null; }

        static IEnumerable<Object> Find(Type t)
        {
            foreach (var go in Engine.Objects.ToArray())
            {
                if (!go._activeInHierarchy || go._destroyed) continue;
                if (t.IsInstanceOfType(go)) yield return go;
                foreach (var c in go._components)
                    if (t.IsInstanceOfType(c) && !c._destroyed) yield return c;
            }
        }
    }
}
