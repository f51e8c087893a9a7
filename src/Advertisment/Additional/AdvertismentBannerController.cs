using Zenject;

namespace Advertisment.Additional
{
    /// <summary>
    /// Shows the asked banner at once when ads are initialised, else as soon as they are.
    /// </summary>
    public class AdvertismentBannerController
    {
        private AdvertismentController _advertismentController;
        private AdType? _banner;

        [Inject]
        private void Construct(AdvertismentController advertismentController)
        {
            _advertismentController = advertismentController;
            _advertismentController.OnAdvertismentInit += ShowBanner;
        }

        public void Init(AdType bannerPosition)
        {
            _banner = bannerPosition;
            if (_advertismentController.IsInitialized)
                ShowBanner();
        }

        private void ShowBanner()
        {
            if (_banner.HasValue)
                _advertismentController.ShowBanner(_banner.Value);
        }
    }
}
