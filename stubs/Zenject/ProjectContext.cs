// Stand-in for Zenject's ProjectContext (library not rebuilt): the container kept across scenes, parent of the scene contexts.
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9000)]
    public class ProjectContext : Context
    {
        public static ProjectContext Instance { get; private set; }
        public static bool HasInstance => Instance != null;

        static ProjectContext() { Engine.Resetting += () => Instance = null; }

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            var container = new DiContainer { DefaultParent = transform };
            container.Bind<SceneContextRegistry>().AsSingle();
            Run(container, new[] { gameObject });
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
            DisposeAll();
        }
    }
}
