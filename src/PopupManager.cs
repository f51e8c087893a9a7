using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Opens popups by id through the active scene's container, so that they get the scene's bindings
/// and the extra arguments, and keeps them in a stack. Input is off while a popup closes. A scene
/// load drops the stack.
/// </summary>
public class PopupManager : MonoBehaviour
{
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly SceneContextRegistry _sceneContexts;

    [SerializeField] private List<PopupScreen> _popups = new List<PopupScreen>();
    [SerializeField] private Transform _popupsParent;

    private readonly List<PopupScreen> _stack = new List<PopupScreen>();
    private bool _inputLocked;

    public event Action<PopupId> OnPopupClose;

    public bool IsAnyPopupsOpened => _stack.Count > 0;

    public void ShowPopup(PopupId id, Action callback = null, params object[] args)
    {
        var container = _sceneContexts.GetContainerForScene(SceneManager.GetActiveScene()) ?? _container;
        var popup = container.InstantiatePrefabForComponent<PopupScreen>(_popups.Find(a => a.Id == id), _popupsParent, args);
        _stack.Add(popup);
        if (popup.CloseButton != null)
        {
            popup.CloseButton.OnClick += () => Close(popup, null);
        }

        popup.Show(callback);
    }

    public void ClosePopup(Action callback = null)
    {
        if (IsAnyPopupsOpened)
        {
            Close(_stack[_stack.Count - 1], callback);
        }
    }

    /// <summary>
    /// Drops every popup under the top one at once, without hiding them, so that closing the top
    /// one leaves none open.
    /// </summary>
    public void RemoveAllFromStack()
    {
        while (_stack.Count > 1)
        {
            Destroy(_stack[0].gameObject);
            _stack.RemoveAt(0);
        }
    }

    private void Close(PopupScreen popup, Action callback)
    {
        SetInput(false);
        // A popup may keep itself open (no callback); a second close asks it again.
        popup.Hide(() =>
        {
            if (!_stack.Remove(popup))
            {
                return;
            }

            Destroy(popup.gameObject);
            SetInput(true);
            OnPopupClose?.Invoke(popup.Id);
            callback?.Invoke();
        });
    }

    private void SetInput(bool enabled)
    {
        _inputLocked = !enabled;
        tk2dUIManager.Instance.InputEnabled = enabled;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        _stack.ForEach(a =>
        {
            if (a != null)
            {
                Destroy(a.gameObject);
            }
        });
        _stack.Clear();
        if (_inputLocked)
        {
            SetInput(true);
        }
    }

    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
