/*
 * A button whose press makes the ear-check controller stop and replay the current prompt.
 */
namespace Common.EarCheck
{
	using UnityEngine;
	
	public class EarCheckRepeatSoundButton : AbstractButton
	{
		[SerializeField]
		private EarCheckGameController _earCheckGameController;

		#region AbstractButton

		protected override void ButtonAction()
		{
			_earCheckGameController.RepeatSound();
		}
		#endregion
	}
}
