/*
 * Passes this smile to the rate popup, which works out the rating from the smile's position in its
 * list.
 */
using UnityEngine;

public class PopupRateSmile : AbstractButton
{
	[SerializeField]
	private PopupRate _popupController;

	protected override void ButtonAction()
	{
		_popupController.Rate(this);
	}
}
