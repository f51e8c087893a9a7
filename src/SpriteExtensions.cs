/*
 * Fades tk2d sprites and TextMeshPro text by alpha alone through one shared Fade, which reads and
 * writes the color through delegates, and tints a sprite while keeping its alpha.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public static class SpriteExtensions
{
    public static Tweener SetAlpha(this tk2dBaseSprite sprite, float alpha, float duration = 0f, TweenCallback onComplete = null)
    {
        return Fade(() => sprite.color, color => sprite.color = color, alpha, duration, onComplete);
    }

    public static Tweener SetAlpha(this TMP_Text text, float alpha, float duration = 0f, TweenCallback onComplete = null)
    {
        return Fade(() => text.color, color => text.color = color, alpha, duration, onComplete);
    }

    public static void SetColor(this tk2dBaseSprite sprite, Color color)
    {
        // The current alpha is kept, so a tint never undoes a fade that is in progress.
        color.a = sprite.color.a;
        sprite.color = color;
    }

    // Zero duration sets the alpha at once and returns no tween.
    private static Tweener Fade(Func<Color> get, Action<Color> set, float alpha, float duration, TweenCallback onComplete)
    {
        Action<float> setAlpha = a =>
        {
            var color = get();
            color.a = a;
            set(color);
        };
        // Negative durations take this path too, and onComplete runs before the method returns, so
        // callers must accept a null tweener.
        if (duration <= 0f)
        {
            setAlpha(alpha);
            if (onComplete != null)
            {
                onComplete();
            }

            return null;
        }

        // Each step reads the whole color again, so RGB changes made during the fade are kept;
        // only alpha is tweened.
        var tween = DOTween.To(() => get().a, a => setAlpha(a), alpha, duration);
        return onComplete == null ? tween : tween.OnComplete(onComplete);
    }
}
