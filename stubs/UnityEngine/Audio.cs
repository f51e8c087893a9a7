// Stand-in for Unity's audio (engine not rebuilt): AudioClip (a name and a length; no samples), AudioSource that
// "plays" a clip for its length on the engine loop, and the global AudioListener volume.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;
        public float length => m_Length;
        // Stand-in factory: a silent clip of the given length in seconds.
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, m_Length = length };
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> All = new List<AudioSource>();
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop, m_Mute, m_PlayOnAwake = true;
        [SerializeField] private float m_Volume = 1f, m_Pitch = 1f;
        bool _playing, _paused;
        float _time;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float time { get => _time; set => _time = value; }
        public bool isPlaying => _playing && !_paused;

        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled) return;
            _playing = true; _paused = false; _time = 0;
        }
        /// <summary>
        /// The delay is ignored here; in Unity this overload postpones the start by that many
        /// samples at a 44.1 kHz rate.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void Stop() { _playing = _paused = false; _time = 0; }
        public void Pause() { if (_playing) _paused = true; }
        public void UnPause() => _paused = false;

        internal override void EngineAttach() => All.Add(this);
        internal override void EngineDetach() => Engine.RemoveRef(All, this);
        internal override void EngineEnable() { if (m_PlayOnAwake) Play(); }
        internal override void EngineDisable() => Stop();

        internal static void Advance(float dt)
        {
            foreach (var s in All)
            {
                float step = dt * s.m_Pitch;
                if (!s._playing || s._paused) continue;
                s._time += step;
                float len = s.m_Clip != null ? s.m_Clip.length : 0;
                if (s._time < len) continue;
                if (s.m_Loop && len > 0) s._time %= len; else { s._playing = false; s._time = 0; }
            }
        }
    }
}
