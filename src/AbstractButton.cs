using UnityEngine;
using Zenject;

/// <summary>
/// Base of the tap buttons: the tk2dUIItem on the same object calls ButtonPressed on press and
/// ButtonAction on click.
/// </summary>
public abstract class AbstractButton : MonoBehaviour
{
    private tk2dUIItem _uiItem;

    [Inject] protected SoundManager SoundManager { get; private set; }

    protected Collider Collider { get; private set; }

    protected virtual void Awake()
    {
        _uiItem = GetComponent<tk2dUIItem>();
        Collider = GetComponent<Collider>();
    }

    protected virtual void OnEnable()
    {
        _uiItem.OnDown += ButtonPressed;
        _uiItem.OnClick += ButtonAction;
    }

    protected virtual void OnDisable()
    {
        _uiItem.OnDown -= ButtonPressed;
        _uiItem.OnClick -= ButtonAction;
    }

    protected virtual void ButtonAction()
    {
    }

    protected virtual void ButtonPressed()
    {
    }
}
