// Stand-in for Zenject's SceneContextRegistry (library not rebuilt): the live scene contexts, found by their scene.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class SceneContextRegistry
    {
        public List<SceneContext> SceneContexts { get; } = new List<SceneContext>();

        public DiContainer GetContainerForScene(Scene scene)
        {
            foreach (var c in SceneContexts)
                if (c.gameObject.scene == scene) return c.Container;
            return null;
        }
    }
}
