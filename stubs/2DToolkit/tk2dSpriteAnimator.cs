// Stand-in for 2D Toolkit's tk2dSpriteAnimator (art not rebuilt): which clip plays, until stopped.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    private string _clip;

    public bool IsPlaying(string clipName) => _clip == clipName;

    public void Play(string clipName) => _clip = clipName;

    public void StopAndResetFrame() => _clip = null;
}
