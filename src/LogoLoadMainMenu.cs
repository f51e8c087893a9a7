/*
 * Caps the frame rate at 60, starts the in-app store connection and loads the main menu two
 * seconds later. When no consent is stored, it asks for consent first. Whatever the answer, the
 * handler unsubscribes itself and schedules the same load.
 */
using DG.Tweening;
using Advertisment;
using UnityEngine;
using Store;
using Zenject;

public class LogoLoadMainMenu : MonoBehaviour
{
    [Inject] private readonly IDebugService _debugService;
    [Inject] private LevelChanger _levelChanger;
    [Inject] private IInAppManager _inappManager;
    [Inject] private IAskForConsent _askForConsent;

    private void Start()
    {
        Application.targetFrameRate = 60;
        _inappManager.Connection();
        CheckConsent();
    }

    private void CheckConsent()
    {
        if (_askForConsent.ConsentExists)
        {
            Invoke("LoadMainMenu", 2);
            return;
        }
        
        _askForConsent.OnConsentAnswer += ConsentAnswerHandler;
        _askForConsent.Ask();
        _debugService.Log("ASK");
    }
    
    private void ConsentAnswerHandler(bool result)
    {
        // Unsubscribing first keeps a repeated answer from scheduling a second load.
        _askForConsent.OnConsentAnswer -= ConsentAnswerHandler;
        Invoke("LoadMainMenu", 2);
    }

    private void LoadMainMenu()
    {
        _levelChanger.StartLoadLevel(LevelId.MainMenu);
    }
}
