using DG.Tweening;
using UnityEngine;

/// <summary>
/// Bobs its object up and down in an endless loop while it is enabled.
/// </summary>
public class FloatingAnimation : MonoBehaviour
{
    [SerializeField] private float _height = 0.2f;
    [SerializeField] private float _time = 0.5f;

    private Tween _floating;

    /// <summary>
    /// Made on first use, so its settings (timeScale) hold across enables.
    /// </summary>
    public Tween Floating
    {
        get
        {
            return _floating ?? (_floating = transform.DOLocalMoveY(_height, _time).SetRelative()
                .SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Pause());
        }
    }

    private void OnEnable()
    {
        Floating.Play();
    }

    private void OnDisable()
    {
        Floating.Pause();
    }
}
