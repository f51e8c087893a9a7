/*
 * PlaySfx reuses an idle AudioSource or adds a new one, sets the clip, starts it and records a
 * Sound entry. Update later drops each entry whose source has stopped and runs its callback.
 * StopSound and ChangeSoundVolume find entries by key or by tag. The on/off state of the Music
 * group is kept in PlayerPrefs; it mutes music sources when they start and when the state changes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays clips by key on AudioSources of its own object. A sound may carry a tag; it counts as
/// played until its clip ends, then its callback runs (a stopped sound runs none).
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField] private List<AudioClip> _clips = new List<AudioClip>();

    /// <summary>
    /// Sounds still counted as active; a source tied to an entry here is never reused, even after
    /// it stops, until Update removes that entry.
    /// </summary>
    private readonly List<Sound> _sounds = new List<Sound>();
    private readonly List<AudioSource> _sources = new List<AudioSource>();

    /// <summary>
    /// Raised after the new state is saved and the active music sources are muted or unmuted.
    /// </summary>
    public event Action<SoundGroup, bool> OnChangeSoundGroupState;

    public void PlaySfx(string key, string tag = "", Action callback = null, bool loop = false, bool music = false)
    {
        var source = _sources.Find(a => !a.isPlaying && !_sounds.Exists(s => s.Source == a));
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            _sources.Add(source);
        }

        // Clips in the Inspector list are matched by name before Resources is tried; if neither
        // has the key, the clip becomes null.
        source.clip = _clips.Find(a => a != null && a.name == key) ?? Resources.Load<AudioClip>(key);
        source.loop = loop;
        // A reused source may have been faded to 0 by StopSound, so its volume is reset here.
        source.volume = 1f;
        // Only sounds flagged as music follow the Music group; with the group off they play muted
        // rather than stopped, so they still count as played.
        source.mute = music && !GetSoundGroupState(SoundGroup.Music);
        source.Play();
        // Looping sounds are recorded too, but their source never stops by itself, so Update never
        // runs their callback and only StopSound ends them.
        _sounds.Add(new Sound { Key = key, Tag = tag, Callback = callback, Source = source, Music = music });
        Debug.Log("Sound: " + key + (string.IsNullOrEmpty(tag) ? string.Empty : " [" + tag + "]"));
    }

    public void PlayVoice(string key, string tag = "", Action callback = null)
    {
        // Voices are plain sfx here: not looping and not music.
        PlaySfx(key, tag, callback);
    }

    public void StopSound(SoundKeyType type, string value, float fade = 0f)
    {
        // Find returns a new list, so removing entries from _sounds inside this loop is allowed.
        foreach (var sound in Find(type, value))
        {
            // The entry is removed first, so Update never runs its callback, even while a faded
            // source keeps playing until its tween ends.
            _sounds.Remove(sound);
            var source = sound.Source;
            if (fade > 0f)
            {
                DOTween.To(() => source.volume, v => source.volume = v, 0f, fade).OnComplete(source.Stop);
            }
            else
            {
                source.Stop();
            }
        }
    }

    public void ChangeSoundVolume(SoundKeyType type, string value, float volume, float duration)
    {
        foreach (var sound in Find(type, value))
        {
            var source = sound.Source;
            DOTween.To(() => source.volume, v => source.volume = v, volume, duration);
        }
    }

    public bool IsPlayed(string key)
    {
        // A muted music sound still counts as played; a finished one that Update hasn't removed
        // yet does not.
        return _sounds.Exists(a => a.Key == key && a.Source.isPlaying);
    }

    public bool IsPlayedTag(string tag)
    {
        return _sounds.Exists(a => a.Tag == tag && a.Source.isPlaying);
    }

    public bool GetSoundGroupState(SoundGroup group)
    {
        // The group is on when nothing is stored; the key is "SoundGroup." plus the enum name, for
        // example "SoundGroup.Music".
        return new SerializedPrefsBool("SoundGroup." + group, true).Value;
    }

    public void SetSoundGroupState(SoundGroup group, bool state)
    {
        new SerializedPrefsBool("SoundGroup." + group, true).Value = state;
        // Only the music sounds active now are changed; sounds started later read the state in
        // PlaySfx.
        _sounds.FindAll(a => a.Music).ForEach(a => a.Source.mute = !state);
        if (OnChangeSoundGroupState != null)
        {
            OnChangeSoundGroupState(group, state);
        }
    }

    private List<Sound> Find(SoundKeyType type, string value)
    {
        // Strings must match exactly, so searching tags for "" matches every sound that was played
        // without a tag.
        return _sounds.FindAll(a => (type == SoundKeyType.key ? a.Key : a.Tag) == value);
    }

    private void Update()
    {
        // FindAll takes a copy first, and a callback may stop other sounds; the Remove check skips
        // any entry that an earlier callback has already removed, so no callback runs twice.
        foreach (var sound in _sounds.FindAll(a => !a.Source.isPlaying))
        {
            if (_sounds.Remove(sound) && sound.Callback != null)
            {
                sound.Callback();
            }
        }
    }

    private class Sound
    {
        public string Key;
        public string Tag;
        public Action Callback;
        public AudioSource Source;
        public bool Music;
    }
}

namespace SoundProvider.SoundManager
{
}
