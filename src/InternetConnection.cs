using System;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using Zenject;

/// <summary>
/// Runs the success action when online; offline it runs the failure action and, unless the kind is
/// none, tells the player through the OS alert.
/// </summary>
public class InternetConnection : IInternetConnection
{
    [Inject] private readonly ISystemDialogService _systemDialogService;
    [Inject] private readonly ILocalizationController _localizationController;

    public bool IsInternetExists
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage message)
    {
        if (IsInternetExists)
        {
            onSuccess();
            return;
        }

        if (onFail != null) onFail();
        if (message == LostInternetMessage.none) return;

        _systemDialogService.Show(new MobileSystemDialog(_localizationController.GetText("Common.Allert.Attention"),
            _localizationController.GetText("Common.Allert.NoInternet." + message),
            new List<MobileSystemDialogButton> { new MobileSystemDialogButton(_localizationController.GetText("Common.Allert.Ok"), null) },
            null));
    }
}
