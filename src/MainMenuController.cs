/*
 * Sets up the main menu. When the current cycle is complete, it advances the cycle number,
 * regenerates the cycle and chains popups. Cycles up to three first show a new-item popup, whose
 * close leads to the push and rate checks; later cycles run those checks from Start. The tablet
 * popup opens once, after a push or rate popup closes or when neither is needed.
 */
using UnityEngine;
using Zenject;
using PushNotifications;
using Feedback;
using Advertisment;
using Advertisment.Additional;
using Common.Cycle;
using Store;


public class MainMenuController : MonoBehaviour {
	[Inject] private AdvertismentBannerController _bannerController;
	[Inject] private IPushRequestChecker _pushRequestChecker;
	[Inject] private IFeedbackRequestChecker _feedbackRequestChecker;
	[Inject] private GameData _gameData;
	[Inject] private GameplayCycleHolder _cycleHolder;
	[Inject] private ProductsConfigHolder _productsConfigHolder;
	[Inject] private PopupManager _popupManager;
	
	[SerializeField] private MainMenuUIController _uiController;

	private bool _autostartNewCycle;
	
	private void Start()
    {
		_uiController.SwitchOnMainMenuUI();
		if (_cycleHolder.CurrentCycle.CycleComplete)
		{
			_gameData.CycleNumber++;
			_autostartNewCycle = true;
			_cycleHolder.RegenerateNewCycle();

			// Example: if CycleNumber was 2 it becomes 3, so the new-item popup shows; from 3 it
			// becomes 4 and the checks run directly.
			if (_gameData.CycleNumber <= 3)
			{
				_popupManager.ShowPopup(PopupId.NewItem, null, PopupUnlockType.Instrument);
			}
			else
			{
				CheckFeedbackOrRate();
			}
		}
		
		_bannerController.Init(AdType.Banner_bottom);
    }

	private void StartNewCycle()
	{
		_popupManager.ShowPopup(PopupId.Tablet);
	}

	private void CheckFeedbackOrRate()
	{
		if (_pushRequestChecker.CheckPushRequest())
		{
			_popupManager.ShowPopup(PopupId.Push);
			return;
		}
		
		if (_feedbackRequestChecker.CheckFeedbackRequest())
		{
			_popupManager.ShowPopup(PopupId.Rate);
			return;
		}

		// _autostartNewCycle is true only after a completed cycle, so a plain menu visit never
		// opens the tablet.
		if (_autostartNewCycle)
		{
			StartNewCycle();
			_autostartNewCycle = false;
		}
	}

	private void OnPopupClose(PopupId popupId)
	{
		if (popupId == PopupId.NewItem)
		{
			CheckFeedbackOrRate();
			return;
		}
		
		// Any other popup closing leaves the pending tablet waiting.
		if (_autostartNewCycle && (popupId == PopupId.Push || popupId == PopupId.Rate))
		{
			StartNewCycle();
			_autostartNewCycle = false;
		}
	}

	private void OnEnable()
	{
		_popupManager.OnPopupClose += OnPopupClose;
	}

	private void OnDisable()
	{
		_popupManager.OnPopupClose -= OnPopupClose;
	}
}
