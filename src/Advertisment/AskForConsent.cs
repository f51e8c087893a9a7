using System;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using Zenject;

namespace Advertisment
{
    /// <summary>
    /// Asks for ads personalisation consent through the OS alert; the answer is kept in prefs (a
    /// cancel counts as no).
    /// </summary>
    public class AskForConsent : IAskForConsent
    {
        private const string ConsentKey = "Advertisment.Consent";

        [Inject] private readonly ISystemDialogService _systemDialogService;
        [Inject] private readonly ILocalizationController _localizationController;

        public event Action<bool> OnConsentAnswer;

        public bool ConsentExists
        {
            get { return PlayerPrefs.HasKey(ConsentKey); }
        }

        public void Ask()
        {
            _systemDialogService.Show(new MobileSystemDialog(_localizationController.GetText("Consent.Title"),
                _localizationController.GetText("Consent.Body"),
                new List<MobileSystemDialogButton>
                {
                    new MobileSystemDialogButton(_localizationController.GetText("Consent.Yes"), () => Answer(true)),
                    new MobileSystemDialogButton(_localizationController.GetText("Consent.No"), () => Answer(false))
                },
                () => Answer(false)));
        }

        private void Answer(bool consent)
        {
            new SerializedPrefsBool(ConsentKey).Value = consent;
            if (OnConsentAnswer != null) OnConsentAnswer(consent);
        }
    }
}
