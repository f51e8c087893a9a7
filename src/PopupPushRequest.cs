/*
 * Asks for push notification permission. When it hides, it reports whether Confirm was chosen, and
 * after the base hide it runs an optional injected close action.
 */
using System;
using Zenject;

public class PopupPushRequest : PopupScreenWindow
{
	[Inject]
	private PopupManager _popupManager;
	[Inject]
	private PushNotifications.PushController _pushController;
	[Inject]
	private AppTimerCounterReporter _timerCounterReporter;

	private Action _closeAction;
	private bool _result;

	[Inject]
	private void SetCloseAction([InjectOptional]Action closeAction)
	{
		_closeAction = closeAction;
	}

	protected override void OnHide(Action callback)
	{
		// _result stays false unless Confirm ran first. Confirm sets it before it closes the
		// popup.
		_timerCounterReporter.ReportRatePush(_result);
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
	}
	
	public void Confirm()
	{
		_result = true;
		_pushController.PushRequestConfirm();
		_popupManager.ClosePopup();
	}
}
