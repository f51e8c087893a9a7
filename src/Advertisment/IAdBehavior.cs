using System;

namespace Advertisment
{
    /// <summary>
    /// The ad network. Its callbacks may come from another thread; AdvertismentController dispatches them.
    /// </summary>
    public interface IAdBehavior
    {
        event Action OnAdvertismentInit;
        event Action<AdType> OnLoaded;
        event Action<AdType> OnFailedLoad;
        event Action<AdType> OnClosed;
        event Action<AdType> OnFinished;
        event Action<AdType> OnShowed;
        event Action<AdType> OnClicked;
        event OnRewardRecievedDelegate OnRewardRecieved;

        void Init();
        bool IsAvailable(AdType adType);
        // The tag comes back with the reward.
        bool Show(AdType adType, string tag);
        void Hide(AdType adType);
    }
}
