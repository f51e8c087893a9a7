using System;
using UnityEngine;

/// <summary>
/// What every popup shares. PopupManager shows and hides it; its optional close button asks
/// PopupManager to close it.
/// </summary>
public abstract class PopupScreen : MonoBehaviour
{
    [SerializeField] private PopupId _id;
    [SerializeField] private tk2dUIItem _closeButton;
    [SerializeField] protected float _showTime = 0.3f;

    public PopupId Id => _id;

    public tk2dUIItem CloseButton => _closeButton;

    internal void Show(Action callback)
    {
        OnShow(callback);
    }

    internal void Hide(Action callback)
    {
        OnHide(callback);
    }

    protected abstract void OnShow(Action callback);

    protected abstract void OnHide(Action callback);
}
