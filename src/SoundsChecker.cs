using System;
using Zenject;

/// <summary>
/// The sound calls the healing steps, the tablet and the ingredients game use, passed on to the
/// SoundManager.
/// </summary>
public class SoundsChecker
{
    [Inject] private readonly SoundManager _soundManager;

    public void PlaySfx(string key, string tag)
    {
        _soundManager.PlaySfx(key, tag);
    }

    public void PlayVoice(string key, string tag = "", Action callback = null)
    {
        _soundManager.PlayVoice(key, tag, callback);
    }

    public void StopSound(SoundKeyType type, string value)
    {
        _soundManager.StopSound(type, value);
    }
}
