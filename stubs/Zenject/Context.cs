// Stand-in for Zenject's Context/RunnableContext (library not rebuilt): runs the installers, injects the context's
// objects, creates the NonLazy bindings, then Initialize, Tick each frame and Dispose at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Only this container's own bindings are initialized, ticked and disposed; DisposeAll clears
    /// both lists before disposing, so Update ticks nothing afterwards.
    /// </summary>
    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container { get; private set; }
        List<ITickable> _tickables;
        List<IDisposable> _disposables;

        protected void Run(DiContainer container, IEnumerable<GameObject> roots)
        {
            Container = container;
            foreach (var installer in Installers)
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var mb in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
                if (!(mb is Context || mb is MonoInstaller)) container.Inject(mb);
            container.ResolveNonLazy();
            var initializables = container.ResolveAllLocal<IInitializable>();
            _tickables = container.ResolveAllLocal<ITickable>();
            _disposables = container.ResolveAllLocal<IDisposable>();
            foreach (var i in initializables) i.Initialize();
        }

        void Update()
        {
            if (_tickables != null) foreach (var t in _tickables) t.Tick();
        }

        protected void DisposeAll()
        {
            var disposables = _disposables;
            _tickables = null;
            _disposables = null;
            if (disposables != null) foreach (var d in disposables) d.Dispose();
        }
    }
}
