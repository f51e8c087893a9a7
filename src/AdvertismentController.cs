/*
 * Wraps an injected ad behavior in one MonoBehaviour that the game calls to show, hide and query
 * ads, and re-raises the behavior's callbacks as its own events. Initialize subscribes to the
 * behavior and then waits for an internet connection, retrying every five seconds, before Init
 * starts the behavior and marks the controller initialized. Each callback goes through
 * UnityThreadHelper's dispatcher before it is re-raised. Banners and full-screen ads take separate
 * show paths.
 */
using System;
using UnityEngine;
using Advertisment;
using Advertisment.Additional;
using Zenject;

public class AdvertismentController : MonoBehaviour, IInitializable, IDisposable
{
    [Inject] private readonly IDebugService _debugService;
    [Inject] private readonly IAdBehavior _adBehavior;
    [Inject] private readonly IInternetConnection _internetConnection;

    public bool IsInitialized { get; private set; }
    /// <summary>
    /// Stored in prefs under an encoded key and defaulting to false; AdsDisabled reads and writes
    /// it directly.
    /// </summary>
    private readonly SerializedPrefsBool _adsDisabledPrefs = new SerializedPrefsBool("IS_ADS_DISABLED".EncryptToBase64(), false);

    public bool AdsDisabled
    {
        get { return _adsDisabledPrefs.Value; }
        set { _adsDisabledPrefs.Value = value; }
    }

    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action OnAdvertismentInit = delegate { };
    public event Action<AdType> OnLoaded = delegate { };
    public event Action<AdType> OnFailedLoad = delegate { };
    public event Action<AdType> OnClosed = delegate { };
    public event Action<AdType> OnFinished = delegate { };
    public event Action<AdType> OnShowed = delegate { };
    public event Action<AdType> OnClicked = delegate { };
    public event OnRewardRecievedDelegate OnRewardRecieved = delegate { };

    // Инициализация
    public void Initialize()
    {
        // The dispatcher used by every handler below must exist before the behavior can raise a
        // callback.
        UnityThreadHelper.EnsureHelper();

        // Подписка
        _adBehavior.OnAdvertismentInit += AdvertismentInitHandler;
        _adBehavior.OnClicked += Clickedhandler;
        _adBehavior.OnClosed += ClosedHandler;
        _adBehavior.OnFailedLoad += FailedLoadHandler;
        _adBehavior.OnFinished += FinishedHandler;
        _adBehavior.OnLoaded += LoadedHandler;
        _adBehavior.OnShowed += ShowedHandler;
        _adBehavior.OnRewardRecieved += RewardRecievedHandler;

        CheckInternetConnectionYield();
    }

    // Отписка
    public void Dispose()
    {
        _adBehavior.OnAdvertismentInit -= AdvertismentInitHandler;
        _adBehavior.OnClicked -= Clickedhandler;
        _adBehavior.OnClosed -= ClosedHandler;
        _adBehavior.OnFailedLoad -= FailedLoadHandler;
        _adBehavior.OnFinished -= FinishedHandler;
        _adBehavior.OnLoaded -= LoadedHandler;
        _adBehavior.OnShowed -= ShowedHandler;
        _adBehavior.OnRewardRecieved -= RewardRecievedHandler;
    }

    private void CheckInternetConnectionYield()
    {
        _internetConnection.CheckConnection(Init, 
            () =>
            {
                // Invoke finds the method by name, so renaming CheckInternetConnectionYield stops
                // the retry; each failed check schedules one more attempt five seconds later, with
                // no limit.
                Invoke("CheckInternetConnectionYield", 5);
            }, LostInternetMessage.none);
    }
	
    // Инициализация
    public void Init()
    {
        DebugMessage("AdvertismentController start initiating...");
        
        _adBehavior.Init();
        IsInitialized = true;
        
        // Subscribers can also receive OnAdvertismentInit again if the behavior raises its own
        // init event through AdvertismentInitHandler.
        OnAdvertismentInit();
    }

    // Проверка на наличие компонента
    private bool CheckAdBehavior()
    {
        return _adBehavior != null;
    }

    // Доступность рекламы
    public bool IsAvailable(AdType adType)
    {
        // Banners are reported available without asking the behavior.
        if (adType == AdType.Banner_top || adType == AdType.Banner)
            return true;
        return CheckAdBehavior() ? _adBehavior.IsAvailable(adType) : false;
    }

    // Показ рекламы
    public bool Show(AdType adType, string tag = "")
    {
        // When the stored flag disables ads, the call returns false without reaching the behavior;
        // ShowForced skips that flag.
        return AdsDisabled ? false : ShowForced(adType, tag);
    }

    // Показ рекламы
    public bool ShowForced(AdType adType, string tag = "")
    {
        // Only full-screen types get past this check; banners must go through ShowBanner and get
        // false here.
        if (adType == AdType.Banner || adType == AdType.Banner_top || !CheckAdBehavior() || !IsAvailable(adType))
            return false;

        return _adBehavior.Show(adType, tag);
    }

    // Показ баннеров
    public bool ShowBanner(AdType adType)
    {
        // Accepts banner types only, and unlike ShowForced it honours AdsDisabled; IsAvailable
        // always passes for banners, so the behavior's own Show result decides.
        if ((adType != AdType.Banner && adType != AdType.Banner_top) || 
            (AdsDisabled || !CheckAdBehavior() || !IsAvailable(adType)))
            return false;

        return _adBehavior.Show(adType, string.Empty);
    }
    // Скрытие
    public void Hide(AdType adType)
    {
        if (!CheckAdBehavior())
            return;

        // Hide is not gated by AdsDisabled, so a banner can still be removed after ads are turned
        // off.
        _adBehavior.Hide(adType);
    }

    #region HANDLERS

    // Инициализация рекламы
    void AdvertismentInitHandler()
    {
        // Every handler in this region follows the same pattern: log, then re-raise the matching
        // event inside the dispatched action rather than on the calling thread.
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage("On initiated");

            OnAdvertismentInit();
        });
    }

    private void LoadedHandler(AdType adType)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage(string.Format("On loaded: {0}", adType));

            OnLoaded(adType);
        });
    }

    private void FailedLoadHandler(AdType adType)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage(string.Format("On failed load: {0}", adType));

            OnFailedLoad(adType);
        });
    }

    private void ClosedHandler(AdType adType)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage(string.Format("On closed: {0}", adType));

            OnClosed(adType);
        });
    }

    private void FinishedHandler(AdType adType)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage(string.Format("On finished: {0}", adType));

            OnFinished(adType);
        });
    }

    private void ShowedHandler(AdType adType)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage(string.Format("On showed: {0}", adType));

            OnShowed(adType);
        });
    }

    private void Clickedhandler(AdType adType)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            DebugMessage(string.Format("On click: {0}", adType));

            OnClicked(adType);
        });
    }

    // Обработка реворда
    private void RewardRecievedHandler(int amount, string tag)
    {
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            // Only the tag is logged; the amount is passed to subscribers unchanged.
            DebugMessage(string.Format("On reward: {0}", tag));
            OnRewardRecieved(amount, tag);
        });
    }

    #endregion

    public void DebugMessage(string message)
    {
        // All ad logs share the DEBUG_ADS channel, the same one the sound switcher uses.
        _debugService.Log("DEBUG_ADS", message);
    }
}
