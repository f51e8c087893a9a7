using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades every tk2d sprite under it in (Show) or out (Hide).
/// </summary>
public class CharactersAlphaController : MonoBehaviour
{
    [SerializeField] private float _duration = 0.5f;

    private Tween _fade;

    public Tween Show()
    {
        return Fade(1f);
    }

    public Tween Hide()
    {
        return Fade(0f);
    }

    private Tween Fade(float alpha)
    {
        if (_fade != null)
        {
            _fade.Kill();
        }
        var sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
        var from = sprites.Select(a => a.color.a).ToArray();
        return _fade = DOTween.To(t =>
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                var color = sprites[i].color;
                color.a = Mathf.Lerp(from[i], alpha, t);
                sprites[i].color = color;
            }
        }, 0f, 1f, _duration);
    }
}
