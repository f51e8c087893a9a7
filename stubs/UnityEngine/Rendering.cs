// Stand-in for Unity's rendering and animation components (engine not rebuilt; nothing is drawn): Renderer,
// SpriteRenderer, MeshRenderer, Sprite, Texture/Texture2D, Animator (parameters stored) and ParticleSystem
// (playing state over its duration).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn or animated here. An Animator only stores the values it is given, with no
    /// states or transitions. A ParticleSystem only tracks playing, paused and elapsed time, so
    /// particleCount stays 0 where Unity would count the emitted particles.
    /// </summary>
    public class Texture : Object
    {
        [SerializeField] private int m_Width = 1, m_Height = 1;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object { }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; Engine.Sync(this); } }
        internal override bool EnabledFlag => m_Enabled;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => _params[name] = value;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => _params[name] = value;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        // A trigger stays set (GetBool reads it).
        public void SetTrigger(string name) => _params[name] = true;
    }

    public class ParticleSystem : Component
    {
        internal static readonly List<ParticleSystem> All = new List<ParticleSystem>();
        [SerializeField] private bool m_PlayOnAwake = true, m_Loop = true;
        [SerializeField] private float m_Duration = 5f;
        bool _playing, _paused;
        float _time;

        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float duration { get => m_Duration; set => m_Duration = value; }
        public float time => _time;
        public bool isPlaying => _playing && !_paused;
        public int particleCount { get; private set; }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (!_playing) _time = 0;
            _playing = true; _paused = false;
            if (withChildren) foreach (var p in Children()) p.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            _playing = _paused = false;
            if (withChildren) foreach (var p in Children()) p.Stop(false);
        }
        public void Pause() { if (_playing) _paused = true; }
        public void Clear() => particleCount = 0;
        IEnumerable<ParticleSystem> Children()
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
        }

        internal override void EngineAttach() => All.Add(this);
        internal override void EngineDetach() => Engine.RemoveRef(All, this);
        internal override void EngineEnable() { if (m_PlayOnAwake) Play(false); }
        internal override void EngineDisable() { Stop(false); Clear(); }

        internal static void Advance(float dt)
        {
            foreach (var p in All)
            {
                if (!p._playing || p._paused) continue;
                p._time += dt;
                if (p._time < p.m_Duration) continue;
                if (p.m_Loop) p._time %= p.m_Duration; else { p._playing = false; p.particleCount = 0; }
            }
        }
    }
}
