using System;

/// <summary>
/// Static access to the live SoundManager for code that has none injected.
/// </summary>
public static class SoundPlayer
{
    public static void PlaySfx(string key, string tag = "", Action callback = null, bool loop = false, bool music = false)
    {
        UnityEngine.Object.FindObjectOfType<SoundManager>().PlaySfx(key, tag, callback, loop, music);
    }

    public static void PlayVoice(string key, string tag = "", Action callback = null)
    {
        UnityEngine.Object.FindObjectOfType<SoundManager>().PlayVoice(key, tag, callback);
    }
}
