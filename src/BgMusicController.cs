using UnityEngine;
using Zenject;

/// <summary>
/// Plays the scene's background music, looped, in the music group and with the "music" tag that
/// the games stop and fade.
/// </summary>
public class BgMusicController : MonoBehaviour
{
    private const string MUSIC_TAG = "music";

    [Inject] private readonly SoundManager _soundManager;

    [SerializeField] private string _musicKey;

    private void Start()
    {
        StartBGMusic();
    }

    public void StartBGMusic()
    {
        _soundManager.StopSound(SoundKeyType.tag, MUSIC_TAG);
        _soundManager.PlaySfx(_musicKey, MUSIC_TAG, null, true, true);
    }
}
