using System;
using UnityEngine;

/// <summary>
/// Static access to the live SoundManager's voices.
/// </summary>
public static class VoicePlayer
{
    public static void PlayVoice(string key, string tag = "", Action callback = null)
    {
        SoundPlayer.PlayVoice(key, tag, callback);
    }
}
