/*
 * Runs a popup with two layouts, one purchase-only and one that also offers a rewarded ad. The
 * injected type picks the layout, and three optional injected actions decide what runs after the
 * popup hides. Events subscribed in OnEnable swap _onCloseAction: an unlock replaces it with the
 * bought action, and a matching reward replaces it with the watch-ads action. OnHide runs the
 * chosen action only after the base hide finishes.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;

public class PopupFullVersion : PopupScreenWindow
{
	/// <summary>
	/// The reward button passes this tag to the ad call, and OnRewardRecieved only acts on rewards
	/// that carry this same tag.
	/// </summary>
	public const string REWARD_TAG = "Common.UnlockContentForAds";

	[Inject]
	private AdvertismentController _advertismentController;
	[Inject]
	private IContentService _contentService;
	[Inject]
	private PopupManager _popupManager;
	[Inject]
	private AppTimerCounterReporter _appTimerCounterReporter;

	[SerializeField]
	private Transform _fullVersionOnlyObjects;
	[SerializeField]
	private Transform _withAdsVersionObjects;

	private System.Action _onCloseAction;
	private System.Action _onWatchAdsAction;
	private System.Action _onBoughtAction;
	private PopupFullVersionType _popupType;
	/// <summary>
	/// Set once a matching reward arrives, so that only a rewarded ad that actually paid out closes
	/// the popup.
	/// </summary>
	private bool _rewardRecieved;

	[Inject]
	private void SetType([InjectOptional]PopupFullVersionType popupType)
	{
		// Unknown is treated as InAppOnly, so exactly one of the two object groups ends up active.
		if (popupType == PopupFullVersionType.Unknown)
		{
			popupType = PopupFullVersionType.InAppOnly;
		}

		_popupType = popupType;
		if (_fullVersionOnlyObjects.gameObject.activeSelf != (popupType == PopupFullVersionType.InAppOnly))
		{
			_fullVersionOnlyObjects.gameObject.SetActive(popupType == PopupFullVersionType.InAppOnly);
		}
		if (_withAdsVersionObjects.gameObject.activeSelf != (popupType == PopupFullVersionType.WithAds))
		{
			_withAdsVersionObjects.gameObject.SetActive(popupType == PopupFullVersionType.WithAds);
		}
	}

	[Inject]
	private void SetActions([InjectOptional]System.Action onCloseAction, [InjectOptional]System.Action onWatchAdsAction, [InjectOptional]System.Action onBoughtAction)
	{
		_onCloseAction = onCloseAction;
		_onWatchAdsAction = onWatchAdsAction;
		_onBoughtAction = onBoughtAction;
	}

	private void OnUnlockAll()
	{
		// After this swap, the bought action runs when the popup finishes hiding, in place of the
		// plain close action.
		_onCloseAction = _onBoughtAction;
		_popupManager.ClosePopup();
	}

	public void OnRewardRecieved(int amount, string tag)
	{
		if (tag == REWARD_TAG)
		{
			_onCloseAction = _onWatchAdsAction;
			_rewardRecieved = true;
		}
	}

	public void OnAdClosed(Advertisment.AdType adType)
	{
		if (adType == Advertisment.AdType.Rewarded && _rewardRecieved)
		{
			// Blocks input during the 0.5 second wait, so nothing can be tapped before the delayed
			// close runs.
			tk2dUIManager.Instance.InputEnabled = false;
			// Invoke looks the method up by its name string, so renaming ClosePopupAfterShowAds
			// means changing this string as well.
			Invoke("ClosePopupAfterShowAds", 0.5f);
		}
	}

	private void ClosePopupAfterShowAds()
	{
		_popupManager.ClosePopup();
	}

	protected override void OnShow(System.Action callback)
	{
		_appTimerCounterReporter.ReportFullVersionPopupShowed();
		if (_popupType == PopupFullVersionType.InAppOnly)
		{
			SoundPlayer.PlayVoice("v_d_buyFullVersion2");
		}

		if (_popupType == PopupFullVersionType.WithAds)
		{
			SoundPlayer.PlayVoice("v_d_buyFullVersion1");
		}
		base.OnShow(callback);
	}

	protected override void OnHide(System.Action callback)
	{
		base.OnHide(() =>
		{
			if (callback != null)
			{
				callback();
			}

			// Reads _onCloseAction when the hide finishes, so any swap made earlier by an unlock
			// or a reward is already in place.
			if (_onCloseAction != null)
			{
				_onCloseAction();
			}
		});
	}

	private void OnEnable()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps the handlers attached only while
		// the popup is active.
		_contentService.OnUnlockAll += OnUnlockAll;
		_advertismentController.OnClosed += OnAdClosed;
		_advertismentController.OnRewardRecieved += OnRewardRecieved;
	}

	private void OnDisable()
	{
		_contentService.OnUnlockAll -= OnUnlockAll;
		_advertismentController.OnClosed -= OnAdClosed;
		_advertismentController.OnRewardRecieved -= OnRewardRecieved;
	}
}
