/*
 * Shows the rewarded-ad button as enabled or disabled, checking every second whether the internet
 * is reachable and a rewarded ad is available. On tap it starts the ad, tagged with the reward tag
 * that PopupFullVersion listens for.
 */
using UnityEngine;
using Zenject;

public class PopupFullVersionRewardButton : AbstractButton
{
	[Inject]
	private IInternetConnection _internetConnection;
	[Inject]
	private AdvertismentController _advertismentController;

	[SerializeField]
	private Transform _adsEnabledGraphics;
	[SerializeField]
	private Transform _adsDisabledGraphics;

	private void Start()
	{
		CheckAds();
		// The method name is given as a string, and CancelInvoke in ButtonAction must use the same
		// string.
		InvokeRepeating("CheckAds", 1f, 1f);
	}

	private void CheckAds()
	{
		SetAdsState(_internetConnection.IsInternetExists && _advertismentController.IsAvailable(Advertisment.AdType.Rewarded));
	}

	protected override void ButtonAction()
	{
		_internetConnection.CheckConnection(() =>
			{
				if (_advertismentController.IsAvailable(Advertisment.AdType.Rewarded))
				{
					// Stops polling and shows the disabled look. Polling resumes after 3 seconds,
					// so the button cannot be tapped again while the ad opens.
					CancelInvoke("CheckAds");
					SetAdsState(false);
					InvokeRepeating("CheckAds", 3f, 1f);
					_advertismentController.Show(Advertisment.AdType.Rewarded, PopupFullVersion.REWARD_TAG);
				}
			}, null, LostInternetMessage.watchAds);
	}

	private void SetAdsState(bool adsState)
	{
		if (_adsEnabledGraphics.gameObject.activeSelf != adsState)
		{
			_adsEnabledGraphics.gameObject.SetActive(adsState);
		}
		if (_adsDisabledGraphics.gameObject.activeSelf != !adsState)
		{
			_adsDisabledGraphics.gameObject.SetActive(!adsState);
		}
	}
}
