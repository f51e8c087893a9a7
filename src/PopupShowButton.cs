using Zenject;

/// <summary>
/// Opens the popup set in the inspector, such as the tablet from the main menu.
/// </summary>
public class PopupShowButton : AbstractButton
{
    [Inject] private readonly PopupManager _popupManager;

    [UnityEngine.SerializeField] private PopupId _popupId;

    protected override void ButtonAction()
    {
        _popupManager.ShowPopup(_popupId);
    }
}
