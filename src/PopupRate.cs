/*
 * Runs the rating popup. Each smile maps to a rating equal to its list position plus one. Ratings
 * of 4 or more open the store rating once a connection is confirmed. Lower ratings switch to a
 * second page where the user can send feedback by mail. Closing without success first raises a
 * native confirmation dialog, and the popup only hides after the user agrees.
 */
using System.Collections.Generic;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using Zenject;

public class PopupRate : PopupScreenWindow
{
	[SerializeField]
	private List<PopupRateSmile> _smiles = new List<PopupRateSmile>();
	[SerializeField]
	private List<Transform> _page1 = new List<Transform>();
	[SerializeField]
	private List<Transform> _page2 = new List<Transform>();
	[Inject]
	private readonly PopupManager _popupManager;
	[Inject]
	private readonly RateController _rateController;
	[Inject]
	private readonly FeedbackController _feedbackController;
	[Inject]
	private readonly IInternetConnection _internetConnection;
	[Inject]
	private readonly ISystemDialogService _systemDialogService;
	[Inject]
	private readonly AppTimerCounterReporter _appTimerCounterReporter;

	[SerializeField]
	private TextMeshProInput _feedbackText;

	[SerializeField]
	private List<Transform> _elements = new List<Transform>();

	private System.Action _closeAction;
	/// <summary>
	/// Blocks a second confirmation dialog while one is already on screen.
	/// </summary>
	private bool _closingRatePopupNativeWindowShowed;
	/// <summary>
	/// Set when a rating or feedback went through, so OnHide closes at once without asking.
	/// </summary>
	private bool _rateResultSuccess;

	[Inject]
	private void SetCloseAction([InjectOptional]System.Action closeAction)
	{
		_closeAction = closeAction;
	}

	private void Start()
	{
		// Each element keeps drifting forever, because ElementsMove starts itself again each time
		// a move completes.
		_elements.ForEach(a => ElementsMove(a));
	}

	public void Rate(PopupRateSmile smile)
	{
		// If the smile is not in _smiles, FindIndex returns -1 and the rating becomes 0, which
		// takes the feedback branch.
		var rating = _smiles.FindIndex(a => a == smile) + 1;
		_appTimerCounterReporter.ReportRatePopupRated(rating);
		if (rating >= 4)
		{
			_internetConnection.CheckConnection(() =>
			{
				_rateResultSuccess = true;
				_popupManager.ClosePopup();
				_rateController.RateNow();
				_rateController.IsVotingAvailibale.Value = false;
			}, () => { }, LostInternetMessage.transition);
		}
		else
		{
			_page1.ForEach(a => a.gameObject.SetActive(false));
			_page2.ForEach(a => a.gameObject.SetActive(true));
		}
	}

	protected override void OnShow(System.Action callback)
	{
		_appTimerCounterReporter.ReportRatePopupShowed();
		base.OnShow(callback);
	}

	protected override void OnHide(System.Action callback)
	{
		if (_rateResultSuccess)
		{
			base.OnHide(() =>
			{
				if (callback != null)
				{
					callback();
				}

				if (_closeAction != null)
				{
					_closeAction();
				}
			});
			return;
		}


		// When the dialog is already showing, the hide request is ignored and the popup stays
		// open.
		if (_closingRatePopupNativeWindowShowed)
		{
			return;
		}

		_systemDialogService.Show(new MobileSystemDialog(
			LanguageManager.Instance.GetTextValue("Common.Allert.Attention"),
			LanguageManager.Instance.GetTextValue("Popup.Rate.CloseWarning"),
			new List<MobileSystemDialogButton>
			{
				new MobileSystemDialogButton(
					LanguageManager.Instance.GetTextValue("Popup.Rate.CloseWarning.NoButton"),
					() =>
					{
						// Choosing No keeps the popup open. It clears the flag so a later close
						// asks again, and it turns input back on.
						_closingRatePopupNativeWindowShowed = false;
						tk2dUIManager.Instance.InputEnabled = true;
					}),

				new MobileSystemDialogButton(
					LanguageManager.Instance.GetTextValue("Popup.Rate.CloseWarning.YesButton"),
					() => OnClose(callback))
			},
			() => OnClose(callback)));

		_closingRatePopupNativeWindowShowed = true;
	}

	public void SendFeedbackButtonClick()
	{
		_internetConnection.CheckConnection(() =>
		{
			_rateController.IsVotingAvailibale.Value = false;
			_feedbackController.OpenMailTemplate(
				"support@mail.example",
				_feedbackController.GetRateFeedbackSubject(),
				_feedbackController.GetFeedbackBody(_feedbackText.Text));
			_rateResultSuccess = true;
			_popupManager.ClosePopup();
		}, () => { }, LostInternetMessage.transition);
	}

	private void ElementsMove(Transform element)
	{
		// Because of SetSpeedBased, the second argument is a speed of 0.15 units per second, and
		// the target is a random point within 0.15 of the origin.
		element.DOLocalMove(Random.insideUnitCircle * 0.15f, 0.15f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() => ElementsMove(element));
	}

	private void OnClose(System.Action callback)
	{
		// Combining a null delegate with another gives the other one, so this works even when
		// either of the two is null.
		base.OnHide(callback + _closeAction);
	}
}
