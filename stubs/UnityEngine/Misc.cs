// Stand-in for Unity's attributes, ScriptableObject, TextAsset and Resources (engine not rebuilt): Resources.Load
// reads text assets from the Game assembly's embedded resources and gives blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, Load never finds a prefab or any other non-text asset. Asking for a
    /// GameObject, a component or an abstract type always gives null, and every result is cached
    /// per asked type and path until ResetAll.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) => this.header = header; }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height = 8f) => this.height = height; }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) => this.tooltip = tooltip; }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) => menuItem = itemName; }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultExecutionOrder : Attribute { public int order { get; } public DefaultExecutionOrder(int order) => this.order = order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = ""; return o; }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) => _bytes = Encoding.UTF8.GetBytes(text ?? "");
        internal TextAsset(byte[] bytes) => _bytes = bytes;
        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8).ReadToEnd();
        public byte[] bytes => _bytes;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> _loaded = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (systemTypeInstance, path);
            if (_loaded.TryGetValue(key, out var o) && Object.Alive(o)) return o;
            o = systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null;
            // Unity returns null when nothing is at the path, but here the untyped Load(path) also
            // reaches this branch and gives a blank Object, since Object itself passes these
            // checks.
            if (o == null && systemTypeInstance != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(systemTypeInstance)
                && systemTypeInstance != typeof(GameObject) && !systemTypeInstance.IsAbstract)
                o = Placeholder(systemTypeInstance);
            if (o == null) return null;
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return _loaded[key] = o;
        }

        // Missing art: a blank object of the asked type (a blank clip lasts one second).
        static Object Placeholder(Type t) =>
            t == typeof(Texture2D) ? new Texture2D(1, 1) : t == typeof(AudioClip) ? AudioClip.Create("", 1f)
            : typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);

        static TextAsset LoadText(string path)
        {
            using (var s = typeof(Resources).Assembly.GetManifestResourceStream(path + ".txt"))
            {
                if (s == null) return null;
                var m = new MemoryStream();
                s.CopyTo(m);
                return new TextAsset(m.ToArray());
            }
        }

        internal static void ResetAll() => _loaded.Clear();
    }
}
