// Stand-in for the ad network SDK behind Advertisment.IAdBehavior (not rebuilt): init, loads (they fail while
// offline and retry), shows; a full-screen ad lasts ShowSeconds of unscaled game time, then pays a rewarded ad's
// reward with the tag it was shown with and closes; a banner stays until Hide. Callbacks come on the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;
using Advertisment;
using UnityEngine;

public class StandInAdNetwork : IAdBehavior
{
    public const float ShowSeconds = 1f;
    public const float RetrySeconds = 5f;

    private readonly List<KeyValuePair<float, Action>> _later = new List<KeyValuePair<float, Action>>();
    private readonly HashSet<AdType> _loaded = new HashSet<AdType>();
    private readonly HashSet<AdType> _banners = new HashSet<AdType>();
    private AdType? _fullScreen;
    private string _tag;
    private float _clock, _fullScreenEnd;
    private bool _initialized;

    public event Action OnAdvertismentInit = delegate { };
    public event Action<AdType> OnLoaded = delegate { };
    public event Action<AdType> OnFailedLoad = delegate { };
    public event Action<AdType> OnClosed = delegate { };
    public event Action<AdType> OnFinished = delegate { };
    public event Action<AdType> OnShowed = delegate { };
    // Nobody taps a stand-in ad.
    public event Action<AdType> OnClicked { add { } remove { } }
    public event OnRewardRecievedDelegate OnRewardRecieved = delegate { };

    public StandInAdNetwork()
    {
        Engine.Updated += Update;
        Engine.Resetting += Stop;
    }

    private static bool IsBanner(AdType adType)
    {
        return adType == AdType.Banner || adType == AdType.Banner_top;
    }

    public void Init()
    {
        Debug.Log("AdNetwork: init with app key " + ServicesIds.AppodealApiKey);
        _initialized = true;
        Later(0, () =>
        {
            OnAdvertismentInit();
            foreach (var adType in Enum.GetValues(typeof(AdType)).Cast<AdType>().Distinct())
                Load(adType);
        });
    }

    public bool IsAvailable(AdType adType)
    {
        return _loaded.Contains(adType) && _fullScreen == null;
    }

    public bool Show(AdType adType, string tag)
    {
        if (!_initialized)
            return false;
        if (IsBanner(adType))
        {
            // A banner asked before it is loaded shows when it loads.
            if (_banners.Add(adType) && _loaded.Contains(adType))
                Showed(adType);
            return true;
        }

        if (!IsAvailable(adType))
            return false;
        _loaded.Remove(adType);
        _fullScreen = adType;
        _tag = tag;
        _fullScreenEnd = _clock + ShowSeconds;
        Showed(adType);
        return true;
    }

    public void Hide(AdType adType)
    {
        if (_banners.Remove(adType))
            Debug.Log("AdNetwork: hide " + adType);
    }

    /// <summary>Host/test: ends the full-screen ad now (as if watched to the end and closed).</summary>
    public void FinishShowing()
    {
        if (_fullScreen == null)
            return;
        var adType = _fullScreen.Value;
        _fullScreen = null;
        Debug.Log("AdNetwork: finished " + adType);
        if (adType == AdType.Rewarded)
        {
            OnFinished(adType);
            OnRewardRecieved(1, _tag);
        }
        OnClosed(adType);
        Later(0, () => Load(adType));
    }

    private void Showed(AdType adType)
    {
        Debug.Log("AdNetwork: show " + adType);
        OnShowed(adType);
    }

    private void Load(AdType adType)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("AdNetwork: load failed (offline) " + adType);
            OnFailedLoad(adType);
            Later(RetrySeconds, () => Load(adType));
            return;
        }

        _loaded.Add(adType);
        OnLoaded(adType);
        if (_banners.Contains(adType))
            Showed(adType);
    }

    private void Later(float delay, Action action)
    {
        _later.Add(new KeyValuePair<float, Action>(_clock + delay, action));
    }

    private void Update(float deltaTime)
    {
        _clock += Time.unscaledDeltaTime;
        var due = _later.FindAll(a => a.Key <= _clock);
        _later.RemoveAll(a => a.Key <= _clock);
        due.ForEach(a => a.Value());
        if (_fullScreen != null && _clock >= _fullScreenEnd)
            FinishShowing();
    }

    private void Stop()
    {
        Engine.Updated -= Update;
        Engine.Resetting -= Stop;
    }
}
