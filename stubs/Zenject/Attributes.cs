// Stand-in for Zenject's injection attributes and interfaces (library not rebuilt): [Inject], [InjectOptional], IInitializable, ITickable.
using System;

namespace Zenject
{
    /// <summary>
    /// Only InjectOptionalAttribute sets Optional; DiContainer throws when a plain Inject finds
    /// nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    public abstract class InjectAttributeBase : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; protected set; }
    }

    public class InjectAttribute : InjectAttributeBase { }

    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute() { Optional = true; }
    }

    public interface IInitializable { void Initialize(); }

    public interface ITickable { void Tick(); }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }
}
