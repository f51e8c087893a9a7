// Stand-in for Zenject's fluent binders (library not rebuilt): one binding and its chain To/WithId/From*/AsSingle/NonLazy.
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>
    /// Each call only records a value; DiContainer.Get chooses between them, instance first.
    /// </summary>
    public class ConcreteIdBinder
    {
        internal readonly List<Type> Contracts;
        internal Type Concrete;
        internal object Id, Instance;
        internal bool HasInstance, OnNewGameObject, Single, IsNonLazy;

        internal ConcreteIdBinder(IEnumerable<Type> contracts) { Contracts = new List<Type>(contracts); }

        public ConcreteIdBinder To<TConcrete>() { Concrete = typeof(TConcrete); return this; }
        public ConcreteIdBinder WithId(object id) { Id = id; return this; }
        public ConcreteIdBinder FromInstance(object instance) { Instance = instance; HasInstance = true; return this; }
        public ConcreteIdBinder FromNewComponentOnNewGameObject() { OnNewGameObject = true; return this; }
        public ConcreteIdBinder AsSingle() { Single = true; return this; }
        public void NonLazy() { IsNonLazy = true; }
    }
}
