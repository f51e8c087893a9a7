/*
 * Asks for confirmation in a native system dialog before quitting the app; the yes button quits,
 * and the no button only lets the dialog be shown again.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;
using Zenject;

public class CloseAppButton : AbstractButton
{
    [Inject] private readonly ILocalizationController _localizationController;
    [Inject] private readonly ISystemDialogService _systemDialogService;

    private MobileSystemDialog CloseAppDialog
    {
        // Built fresh on each access, so the texts follow the current localization; CloseApp is
        // also passed as the dialog's last argument.
        get
        {
            return new MobileSystemDialog(_localizationController.GetText("Common.Allert.Attention"),
                _localizationController.GetText("Common.Allert.CloseApp.Body"),
                new List<MobileSystemDialogButton>()
                {
                    new MobileSystemDialogButton(_localizationController.GetText("Common.Allert.CloseApp.Yes"),
                        CloseApp),
                    new MobileSystemDialogButton(_localizationController.GetText("Common.Allert.CloseApp.No"),
                        ClosePopup)
                }, CloseApp);
        }
    }

    private bool _isShowed;

    protected override void ButtonAction()
    {
        // Repeated presses while the dialog is up are ignored until ClosePopup clears the flag.
        if (_isShowed) return;
        _isShowed = true;
        _systemDialogService.Show(CloseAppDialog);
    }

    private void CloseApp()
    {
        Application.Quit();
    }
    
    private void ClosePopup()
    {
        _isShowed = false;
    }
}
