/*
 * Mutes all game audio while a full-screen ad is on screen and brings it back when the ad closes,
 * by listening to the ad controller's show and close events. Subscription happens in Initialize
 * and is undone in Dispose, so the container must call both for the handlers to attach and detach.
 */
using UnityEngine;
using Zenject;

namespace Advertisment.Additional
{
    public sealed class AdvertismentSoundSwitcher : IInitializable, System.IDisposable
    {
        [Inject]
        readonly IDebugService _debugService;
        [Inject] 
        readonly AdvertismentController _advertismentController;

        public void Initialize()
        {
            _advertismentController.OnClosed += OnClosedHandler;
            _advertismentController.OnShowed += OnShowedHandler;
        }

        public void Dispose()
        {
            _advertismentController.OnClosed -= OnClosedHandler;
            _advertismentController.OnShowed -= OnShowedHandler;
        }

        void OnClosedHandler(AdType ad)
        {
            // Banners sit beside gameplay, so neither showing nor closing one changes the volume.
            if(ad == AdType.Banner || ad == AdType.Banner_top)
                return;
            
            SetGameSound(true);
        }

        void OnShowedHandler(AdType ad)
        {
            if(ad == AdType.Banner || ad == AdType.Banner_top)
                return;
            
            SetGameSound(false);
        }

        void SetGameSound(bool isEnabled)
        {
            _debugService.Log("DEBUG_ADS", "AdvertismentSoundSwitcher SetGameSound = " + isEnabled);
            AudioListener.volume = isEnabled ? 1f : 0f;
        }
    }
}
