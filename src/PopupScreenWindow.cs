using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A window popup: it grows from nothing to its size when shown and shrinks back when hidden.
/// </summary>
public class PopupScreenWindow : PopupScreen
{
    protected override void OnShow(Action callback)
    {
        var scale = transform.localScale;
        transform.localScale = Vector3.zero;
        transform.DOScale(scale, _showTime).SetEase(Ease.OutBack).OnComplete(() => callback?.Invoke());
    }

    protected override void OnHide(Action callback)
    {
        transform.DOScale(Vector3.zero, _showTime).SetEase(Ease.InBack).OnComplete(() => callback?.Invoke());
    }
}
