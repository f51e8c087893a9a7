// Stand-in for Zenject's DiContainer (library not rebuilt): bindings with a parent container, singletons,
// field/property/method/constructor injection with ids, optional values and extra args, prefab instantiation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Resolves a contract by searching this container and then each parent, stopping at the first
    /// one with exactly one matching binding. Plain classes are built by reflection and components
    /// on new inactive GameObjects. Members marked with an inject attribute are filled base class
    /// first, and extra arguments take priority over bindings.
    /// </summary>
    public class DiContainer
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<MemberInfo>> Members = new Dictionary<Type, List<MemberInfo>>();

        readonly List<ConcreteIdBinder> _bindings = new List<ConcreteIdBinder>();
        readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();

        readonly DiContainer _parent;
        internal Transform DefaultParent;

        public DiContainer(DiContainer parent = null)
        {
            _parent = parent;
            BindInstance(this);
        }

        public ConcreteIdBinder Bind<TContract>() => Bind(typeof(TContract));

        public ConcreteIdBinder Bind(params Type[] contracts)
        {
            var b = new ConcreteIdBinder(contracts);
            _bindings.Add(b);
            return b;
        }

        public ConcreteIdBinder BindInterfacesAndSelfTo<T>() =>
            Bind(typeof(T).GetInterfaces().Append(typeof(T)).ToArray()).To<T>();

        public ConcreteIdBinder BindInstance<T>(T instance) => Bind<T>().FromInstance(instance);

        public T Resolve<T>() => ResolveId<T>(null);

        public T ResolveId<T>(object id) =>
            TryResolve(typeof(T), id, out var v) ? (T)v : throw Missing(typeof(T), id, "Resolve");

        public T TryResolve<T>() => TryResolve(typeof(T), null, out var v) ? (T)v : default;

        public void Inject(object injectable, IEnumerable<object> extraArgs = null) => InjectMembers(injectable, Args(extraArgs));

        public T Instantiate<T>(IEnumerable<object> extraArgs = null) => (T)Create(typeof(T), Args(extraArgs), null);

        public GameObject InstantiatePrefab(Object prefab, Transform parent = null) => Copy(prefab, parent, null);

        public T InstantiatePrefabForComponent<T>(Object prefab, IEnumerable<object> extraArgs) =>
            InstantiatePrefabForComponent<T>(prefab, null, extraArgs);

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parent = null, IEnumerable<object> extraArgs = null)
            => (T)(object)Copy(prefab, parent, extraArgs).GetComponentInChildren(typeof(T), true);

        // The copy is made under an inactive holder, so nothing in it wakes before it is injected and the prefab
        // (often a live object) is left untouched. Placement as Object.Instantiate(prefab[, parent]).
        GameObject Copy(Object prefab, Transform parent, IEnumerable<object> extraArgs)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            var holder = new GameObject("Zenject holder");
            holder.SetActive(false);
            var t = source.transform;
            var go = parent != null ? Object.Instantiate(source, holder.transform) : Object.Instantiate(source, t.position, t.rotation, holder.transform);
            go.SetActive(false);
            go.transform.SetParent(parent, parent == null);
            Object.DestroyImmediate(holder);
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                InjectMembers(mb, Args(extraArgs));
            if (source.activeSelf) go.SetActive(true);
            return go;
        }

        static List<object> Args(IEnumerable<object> extraArgs) => extraArgs == null ? null : new List<object>(extraArgs);

        internal void ResolveNonLazy()
        {
            foreach (var b in _bindings.Where(b => b.IsNonLazy).ToList()) Get(b, b.Contracts[0]);
        }

        // Instances of every binding of this container (not the parents) for the contract, each once, in binding order.
        internal List<T> ResolveAllLocal<T>() =>
            _bindings.Where(b => b.Contracts.Contains(typeof(T))).Select(b => Get(b, typeof(T))).Distinct(ReferenceEqualityComparer.Instance).Cast<T>().ToList();

        bool TryResolve(Type type, object id, out object value)
        {
            for (var c = this; c != null; c = c._parent)
            {
                var found = c._bindings.Where(b => b.Contracts.Contains(type) && Equals(b.Id, id)).ToList();
                if (found.Count > 1) throw new ZenjectException($"Found multiple bindings for type '{type.Name}'{IdText(id)}");
                if (found.Count == 1) { value = c.Get(found[0], type); return true; }
            }
            value = null;
            return false;
        }

        object Get(ConcreteIdBinder b, Type contract)
        {
            if (b.HasInstance) return b.Instance;
            var type = b.Concrete ?? contract;
            if (b.Single && _singles.TryGetValue(type, out var single)) return single;
            if (!b.OnNewGameObject) return Create(type, null, b.Single ? type : null);
            var go = new GameObject(type.Name);
            go.SetActive(false);
            if (DefaultParent != null) go.transform.SetParent(DefaultParent, false);
            var component = go.AddComponent(type);
            if (b.Single) _singles[type] = component;
            InjectMembers(component, null);
            go.SetActive(true);
            return component;
        }

        // Constructs a plain class with its greediest constructor; a singleton is stored before its members are injected.
        object Create(Type type, List<object> args, Type singleKey)
        {
            if (type.IsAbstract || type.IsInterface || typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException($"Cannot create an instance of '{type.Name}': bind it to a concrete class, an instance or a new component");
            var ctors = type.GetConstructors();
            if (ctors.Length == 0) ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
            var ctor = ctors.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            // A constructor dependency that leads back to the type being built recurses here
            // without end, since nothing tracks types under construction, whereas Zenject reports
            // a circular dependency with an exception.
            var obj = ctor == null ? Activator.CreateInstance(type) : ctor.Invoke(Params(ctor, args, type));
            if (singleKey != null) _singles[singleKey] = obj;
            InjectMembers(obj, args);
            return obj;
        }

        void InjectMembers(object obj, List<object> args)
        {
            var type = obj.GetType();
            foreach (var m in InjectableMembers(type))
            {
                if (m is MethodInfo method) { method.Invoke(obj, Params(method, args, type)); continue; }
                var a = m.GetCustomAttribute<InjectAttributeBase>();
                var field = m as FieldInfo;
                var memberType = field != null ? field.FieldType : ((PropertyInfo)m).PropertyType;
                if (TryGet(memberType, a.Id, args, out var value))
                {
                    if (field != null) field.SetValue(obj, value);
                    else ((PropertyInfo)m).SetValue(obj, value);
                }
                else if (!a.Optional) throw Missing(memberType, a.Id, $"{m.DeclaringType.Name}.{m.Name}");
            }
        }

        object[] Params(MethodBase method, List<object> args, Type owner)
        {
            var ps = method.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                var p = ps[i];
                var a = p.GetCustomAttribute<InjectAttributeBase>();
                if (TryGet(p.ParameterType, a?.Id, args, out values[i])) continue;
                if (a != null && a.Optional || p.HasDefaultValue)
                    values[i] = p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
                else throw Missing(p.ParameterType, a?.Id, $"{owner.Name}.{method.Name}({p.Name})");
            }
            return values;
        }

        // An extra arg of a matching type is used first (each only once), then the bindings.
        bool TryGet(Type type, object id, List<object> args, out object value)
        {
            int i = args == null ? -1 : args.FindIndex(type.IsInstanceOfType);
            if (i < 0) return TryResolve(type, id, out value);
            value = args[i];
            args.RemoveAt(i);
            return true;
        }

        // Fields and properties of the whole class chain, then its methods, base classes first.
        static List<MemberInfo> InjectableMembers(Type type)
        {
            lock (Members)
            {
                if (Members.TryGetValue(type, out var list)) return list;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                list = chain.SelectMany(t => t.GetFields(All).Cast<MemberInfo>().Concat(t.GetProperties(All)))
                    .Concat(chain.SelectMany(t => t.GetMethods(All)))
                    .Where(m => m.IsDefined(typeof(InjectAttributeBase), false)).ToList();
                return Members[type] = list;
            }
        }

        static string IdText(object id) => id == null ? "" : $" with id '{id}'";

        static ZenjectException Missing(Type type, object id, string member) =>
            new ZenjectException($"Unable to resolve '{type.Name}'{IdText(id)} for {member}");
    }
}
