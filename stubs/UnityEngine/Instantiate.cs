// Stand-in for Unity's Object.Instantiate (engine not rebuilt): copies a GameObject hierarchy with Unity's
// serialization rules; references into the copied hierarchy point at the copies; the copy wakes when active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Prefabs
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        public static T Copy<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?._gameObject;
            if (src == null) return (T)original.CloneAsset();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.Suspend++;
            try
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                var t = root._transform;
                if (parent != null) t.SetParent(parent, false);
                else { t._localPosition = src._transform.position; t._localRotation = src._transform.rotation; }
                if (placed) { t.position = position; t.rotation = rotation; }
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            }
            finally { Engine.Suspend--; }
            if (Engine.Suspend == 0) Engine.SyncTree(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { layer = s.layer, tag = s.tag };
            g._activeSelf = s._activeSelf;
            g._activeInHierarchy = s._activeSelf;
            map[s] = g;
            Transform st = s._transform, gt = g._transform;
            map[st] = gt;
            gt._localPosition = st._localPosition; gt._localRotation = st._localRotation; gt._localScale = st._localScale;
            foreach (var c in s._components.ToArray())
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var ch in st._children.ToArray()) CloneTree(ch._gameObject, map)._transform.SetParent(gt, false);
            return g;
        }

        // Unity's rule: public or [SerializeField] instance fields, not readonly/const/[NonSerialized], of a serializable type.
        static FieldInfo[] Fields(Type type)
        {
            lock (_fields)
            {
                if (_fields.TryGetValue(type, out var found)) return found;
                var l = new List<FieldInfo>();
                // [SerializeReference] is never checked, so a field of interface or abstract type
                // is not copied. Unity copies such a field when it carries that attribute.
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, true))
                            l.Add(f);
                return _fields[type] = l.ToArray();
            }
        }

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
            // Structs from the base class library are not excluded, so a [Serializable] one such
            // as DateTime passes and its value is copied. Unity does not serialize DateTime, so
            // its clone keeps the field's default.
            if (t.IsValueType) return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(type)) f.SetValue(dst, Value(f.GetValue(src), f.FieldType, map, depth));
        }

        static object Value(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map.TryGetValue(o, out var m) ? m : v;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (t.IsValueType) { CopyFields(v, v, t, map, depth + 1); return v; }
            if (t.IsArray)
            {
                var e = t.GetElementType();
                var a = v as Array;
                var r = Array.CreateInstance(e, a?.Length ?? 0);
                for (int i = 0; i < r.Length; i++) r.SetValue(Value(a.GetValue(i), e, map, depth), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                if (v is IList list) foreach (var x in list) r.Add(Value(x, e, map, depth));
                return r;
            }
            if (depth >= 10) return v;
            // A [Serializable] class is deep copied (Unity never leaves one null).
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            if (v != null) CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
