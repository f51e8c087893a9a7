/*
 * Runs the same feedback flow as its base, but a failed internet check opens a popup chosen in the
 * inspector, and the service's own message is turned off.
 */
using UnityEngine;
using Zenject;

public class CustomPopupFeedbackButton : BaseFeedbackButon
{
    [Inject] private readonly PopupManager _popupManager;
    [SerializeField] private PopupId _customLostInternetPopupId;
    [Inject] private readonly IInternetConnection _internetConnection;

    
    protected override void ButtonAction()
    {
        _internetConnection.CheckConnection(InternetSuccesses, () => {
            _popupManager.ShowPopup(_customLostInternetPopupId);
        }, LostInternetMessage.none);
    }
}
