// Stand-in for Unity's UnityEngine.SceneManagement (engine not rebuilt): scenes are built by the builders the host
// registers with Engine.RegisterScene; LoadScene replaces every root object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only single loading exists. Unity always loads at the next frame, but here a LoadScene made
    /// outside an engine step runs at once. A name no builder registered still destroys the current
    /// root objects and leaves an empty active scene, where Unity would log an error and keep the
    /// current scene.
    /// </summary>
    public enum LoadSceneMode { Single }

    internal sealed class SceneData
    {
        public string Name; public int BuildIndex; public bool Loaded = true;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData _data;
        internal Scene(SceneData data) => _data = data;
        public string name => _data?.Name;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.Objects)
                if (go._transform._parent == null && go._scene == _data && _data != null) l.Add(go);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a._data == b._data;
        public static bool operator !=(Scene a, Scene b) => a._data != b._data;
        public bool Equals(Scene o) => _data == o._data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => _data?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static readonly List<string> _names = new List<string>();
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly Queue<string> _pending = new Queue<string>();
        static bool _loading;
        internal static SceneData ActiveData = new SceneData { Name = "", BuildIndex = -1 };
        internal static readonly SceneData DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1 };

        public static Scene GetActiveScene() => new Scene(ActiveData);

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= _names.Count)
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not registered.");
            else LoadScene(_names[sceneBuildIndex]);
        }

        public static void LoadScene(string sceneName)
        {
            _pending.Enqueue(sceneName);
            if (!Engine.InStep) LoadPending();
        }

        internal static void LoadPending()
        {
            if (_loading) return;
            _loading = true;
            try { while (_pending.Count > 0) Load(_pending.Dequeue()); }
            finally { _loading = false; }
        }

        static void Load(string sceneName)
        {
            var old = ActiveData;
            foreach (var go in Engine.Objects.ToArray())
                if (go._transform._parent == null && go._scene != DontDestroyScene && !go._destroyed) Engine.DestroyNow(go);
            old.Loaded = false;
            bool known = _builders.TryGetValue(sceneName, out var build);
            ActiveData = new SceneData { Name = sceneName, BuildIndex = known ? _names.IndexOf(sceneName) : -1 };
            if (!known) Debug.LogWarning("Scene '" + sceneName + "' couldn't be loaded because it has not been registered (empty scene).");
            Engine.Suspend++;
            try { build?.Invoke(); }
            finally { Engine.Suspend--; }
            Engine.SyncAll();
            if (sceneLoaded != null) foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList()) Engine.Call(() => { h(new Scene(ActiveData), LoadSceneMode.Single); return null; }, out _);
        }

        internal static void Register(string name, Action build)
        {
            if (!_builders.ContainsKey(name)) _names.Add(name);
            _builders[name] = build;
        }

        internal static void ResetAll()
        {
            _names.Clear(); _builders.Clear(); _pending.Clear(); _loading = false;
            sceneLoaded = null;
            ActiveData = new SceneData { Name = "", BuildIndex = -1 };
        }
    }
}
