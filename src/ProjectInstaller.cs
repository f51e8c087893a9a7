/*
 * Binds each shared interface to a single implementation. The sound, popup and level managers come
 * from scene objects set in the inspector. Advertising and feedback are bound through generic
 * installers that are given the concrete types to use.
 */
using Advertisment;
using Analytics;
using Common.Configs;
using Common.Cycle;
using Feedback;
using Localization;
using PushNotifications;
using Store;
using UnityEngine;
using Zenject;

// Installer of the project context: the services every scene shares
public class ProjectInstaller : MonoInstaller
{
    [SerializeField] private SoundManager _soundManager;
    [SerializeField] private PopupManager _popupManager;
    [SerializeField] private LevelChanger _levelChanger;

    public override void InstallBindings()
    {
        Container.Bind<IDebugService>().To<DebugService>().AsSingle();
        Container.Bind<IInternetConnection>().To<InternetConnection>().AsSingle();
        Container.Bind<ISystemDialogService>().To<StandInSystemDialogService>().AsSingle();
        Container.Bind<ILocalizationController>().To<LocalizationController>().AsSingle();
        Container.Bind<IAskForConsent>().To<AskForConsent>().AsSingle();

        // FromInstance binds the inspector-assigned components themselves, so every injection gets
        // that same object and no new one is created.
        Container.Bind<SoundManager>().FromInstance(_soundManager).AsSingle();
        Container.Bind<SoundsChecker>().AsSingle();
        Container.Bind<PopupManager>().FromInstance(_popupManager).AsSingle();
        Container.Bind<LevelChanger>().FromInstance(_levelChanger).AsSingle();

        // The configs initialize before the cycle holder, which reads them in its Initialize.
        Container.Bind<GameData>().AsSingle();
        // BindInterfacesAndSelfTo also binds every interface the type implements, which is how
        // Zenject finds Initialize methods to call; a plain Bind would not do this.
        Container.BindInterfacesAndSelfTo<CharactersConfig>().AsSingle();
        Container.BindInterfacesAndSelfTo<ProductsConfigHolder>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameplayCycleHolder>().AsSingle();

        Container.Bind<IAnalyticsService>().To<AppMetricaService>().AsSingle();
        // NonLazy creates the counter at install time, on a new GameObject of its own, even if
        // nothing injects it.
        Container.Bind<AppTimeCounterService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.Bind<InAppDictionary>().AsSingle();
        // InAppController and IInAppManager both resolve to one shared instance.
        Container.Bind(typeof(InAppController), typeof(IInAppManager)).To<InAppController>().AsSingle();
        Container.Bind<IContentService>().To<ContentService>().AsSingle();
        AdvertismentInstaller<AdvertismentController, StandInAdNetwork>.Install(Container);
        Container.BindInterfacesAndSelfTo<AppTimerCounterReporter>().AsSingle();

        FeedbackInstaller<FeedbackController, FeedbackRequestChecker>.Install(Container);
        Container.Bind<RateController>().AsSingle();
        Container.Bind<IOSNativeReview>().AsSingle();
        Container.Bind<PushController>().AsSingle();
        Container.Bind<IPushRequestChecker>().To<PushRequestChecker>().AsSingle();
    }
}
