using UnityEngine;

/// <summary>
/// Base of the hold buttons: the tk2dUIItem on the same object calls Presed on touch down,
/// Released on touch up (or when the touch moves off) and Action on click.
/// </summary>
public abstract class AbstractToucheObject : MonoBehaviour
{
    private tk2dUIItem _uiItem;

    private void Awake()
    {
        _uiItem = GetComponent<tk2dUIItem>();
    }

    private void OnEnable()
    {
        _uiItem.OnDown += Presed;
        _uiItem.OnUp += Released;
        _uiItem.OnClick += Action;
    }

    private void OnDisable()
    {
        _uiItem.OnDown -= Presed;
        _uiItem.OnUp -= Released;
        _uiItem.OnClick -= Action;
    }

    protected abstract void Presed();

    protected abstract void Action();

    protected abstract void Released();
}
