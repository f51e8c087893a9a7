using System;
using UnityEngine;

/// <summary>
/// A full-screen popup: its background fades in when shown and out when hidden.
/// </summary>
public class PopupScreenFullscreen : PopupScreen
{
    [SerializeField] protected tk2dSprite mainBG;

    protected override void OnShow(Action callback)
    {
        mainBG.SetAlpha(0);
        mainBG.SetAlpha(1, _showTime, () => callback?.Invoke());
    }

    protected override void OnHide(Action callback)
    {
        mainBG.SetAlpha(0, _showTime, () => callback?.Invoke());
    }
}
