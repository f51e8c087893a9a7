/*
 * Registers scene objects assigned in the Inspector with the Zenject container when the installer
 * runs, so other objects can inject them. Every reference is bound as one single instance. The
 * cameras, the two healing cases and the tooth Transform are bound under string ids, so the
 * injecting side must ask for exactly the same id. The other objects are bound by type alone. The
 * two HealingCase fields share one type and differ only by their id, "Instruments" or "Trash".
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

// Installer of a scene's objects that other objects inject; each is bound only when the scene has it
public class SceneInstaller : MonoInstaller
{
    [SerializeField] private tk2dCamera _mainCamera;
    [SerializeField] private MainCameraController _mainCameraController;
    [SerializeField] private HealingCase _instrumentsCase;
    [SerializeField] private HealingCase _trashCase;
    [SerializeField] private Transform _removebleTooth;
    [SerializeField] private TutorialController _tutorialController;
    [SerializeField] private VoiceStepTutorialController _voiceStepTutorialController;
    [SerializeField] private GUIProgressBarController _progressBar;
    [SerializeField] private CharacterSymptomsController _character;
    /// <summary>
    /// Each entry must be of a distinct class: two controllers of one class would give two bindings
    /// of the same type, and injecting that type would then be ambiguous.
    /// </summary>
    [SerializeField] private List<BaseAbstractGameController> _gameControllers = new List<BaseAbstractGameController>();

    public override void InstallBindings()
    {
        // tk2dCamera and MainCameraController both use the id "MainCamera", but they are different
        // types, so the two bindings don't clash.
        if (_mainCamera != null)
            Container.Bind<tk2dCamera>().WithId("MainCamera").FromInstance(_mainCamera).AsSingle();
        if (_mainCameraController != null)
            Container.Bind<MainCameraController>().WithId("MainCamera").FromInstance(_mainCameraController).AsSingle();
        if (_instrumentsCase != null)
            Container.Bind<HealingCase>().WithId("Instruments").FromInstance(_instrumentsCase).AsSingle();
        if (_trashCase != null)
            Container.Bind<HealingCase>().WithId("Trash").FromInstance(_trashCase).AsSingle();
        if (_removebleTooth != null)
            Container.Bind<Transform>().WithId("RemovebleTooth").FromInstance(_removebleTooth).AsSingle();
        // From here on the bindings carry no id, so a consumer injects them by type only, and a
        // second binding of the same type elsewhere would conflict.
        if (_tutorialController != null)
            Container.Bind<TutorialController>().FromInstance(_tutorialController).AsSingle();
        if (_voiceStepTutorialController != null)
            Container.Bind<VoiceStepTutorialController>().FromInstance(_voiceStepTutorialController).AsSingle();
        if (_progressBar != null)
            Container.Bind<GUIProgressBarController>().FromInstance(_progressBar).AsSingle();
        if (_character != null)
            Container.Bind<CharacterSymptomsController>().FromInstance(_character).AsSingle();

        // Each game controller is bound by its own type, which is the type its users inject.
        _gameControllers.ForEach(controller => Container.Bind(controller.GetType()).FromInstance(controller).AsSingle());
    }
}
