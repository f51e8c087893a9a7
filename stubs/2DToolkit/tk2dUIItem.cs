// Stand-in for 2D Toolkit's tk2dUIItem: a touchable item (hit through the Collider on its object by tk2dUIManager).
// OnDown on press (and on moving back over it), OnUp on release or moving off, OnClick on release over it, OnRelease on any release.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnUp, OnClick, OnRelease;

    // Wired in the inspector: the click also sends this message to that object.
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    private bool _over;

    public tk2dUITouch Touch { get; private set; }
    public bool IsPressed { get; private set; }

    // As in the editor, a scene with UI items gets a manager.
    private void Awake() => _ = tk2dUIManager.Instance;

    private void OnDisable() => IsPressed = false;

    public bool Press(tk2dUITouch touch)
    {
        if (IsPressed)
            return false;
        Touch = touch;
        IsPressed = _over = true;
        OnDown?.Invoke();
        return true;
    }

    public void UpdateTouch(tk2dUITouch touch) => Touch = touch;

    // The pressing touch moved onto or off the item.
    internal void SetOver(bool over)
    {
        if (!IsPressed || over == _over)
            return;
        _over = over;
        (over ? OnDown : OnUp)?.Invoke();
    }

    public void Release()
    {
        if (!IsPressed)
            return;
        IsPressed = false;
        if (_over)
        {
            OnUp?.Invoke();
            Click();
        }
        OnRelease?.Invoke();
    }

    public void SimulateClick()
    {
        OnDown?.Invoke();
        OnUp?.Invoke();
        Click();
        OnRelease?.Invoke();
    }

    private void Click()
    {
        OnClick?.Invoke();
        if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
    }
}
