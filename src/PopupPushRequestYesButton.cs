/*
 * Forwards a button tap to the Confirm method of the linked push request popup.
 */
using UnityEngine;

public class PopupPushRequestYesButton : AbstractButton
{
	[SerializeField]
	private PopupPushRequest _popupPushRequest;

	protected override void ButtonAction()
	{
		_popupPushRequest.Confirm();
	}
}
