// Stand-in for Zenject's SceneContext (library not rebuilt): a scene's child container; injects every object of its scene.
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Without a ProjectContext it runs on a root container and joins no registry.
    /// </summary>
    [DefaultExecutionOrder(-9000)]
    public class SceneContext : Context
    {
        SceneContextRegistry _registry;

        void Awake()
        {
            var project = ProjectContext.Instance;
            var container = project != null ? new DiContainer(project.Container) : new DiContainer();
            if (project != null)
            {
                _registry = project.Container.Resolve<SceneContextRegistry>();
                _registry.SceneContexts.Add(this);
            }
            Run(container, gameObject.scene.GetRootGameObjects().Where(r => r.GetComponent<ProjectContext>() == null));
        }

        void OnDestroy()
        {
            _registry?.SceneContexts.RemoveAll(c => ReferenceEquals(c, this));
            DisposeAll();
        }
    }
}
