/*
 * A draggable eye-check instrument whose drop target is the place the controller assigns to it.
 * Starting a drag stops any other item voice and plays this item's voice, unless that voice is
 * already playing. A successful drop locks the item and hands it to the place. A failed drop plays
 * a fail effect before the base handling, and a click while draggable sends the item back to its
 * origin. SwitchOn records the current local position as that origin.
 */
namespace Common.EyeCheck
{
	using Zenject;
	using UnityEngine;

	public class EyeCheckItem : DragAndClickAndUpdateItem<EyeCheckItemID, EyeCheckItemPlace>
	{
		private const string VOICE_TAG = "Healing.EyeCheckGame.ItemVoice";

		[SerializeField]
		private EyeCheckItemID _itemId;

		[Inject]
		private SoundManager _soundManager;

		private EyeCheckItemPlace _place;

		public EyeCheckItemID ItemId
		{
			get
			{
				return _itemId;
			}
		}

		public EyeCheckItemPlace Place
		{
			set
			{
				_place = value;
			}
		}

		#region DragAndClickItem
		protected override EyeCheckItemPlace _target 
		{ 
			get  
			{
				return _place;
			}
		}

		protected override EyeCheckItemID _id 
		{
			get
			{
				return _itemId;
			}
		}
		#endregion

		public void SwitchOn()
		{
			_originPos = transform.localPosition;
			DragEnabled = true;
			Collider.enabled = true;
		}

		public void SwitchOff()
		{
			DragEnabled = false;
			Collider.enabled = false;
		}

		#region DragAndClickItem
		protected override void OnStartDrag()
		{
			base.OnStartDrag();
			if (_soundManager.IsPlayed("v_eyeCheckGame_" + _itemId))
			{
				return;
			}

			_soundManager.StopSound(SoundKeyType.tag, VOICE_TAG);
			_soundManager.PlayVoice("v_eyeCheckGame_" + _itemId, VOICE_TAG);
		}

		protected override void OnTargetPlace(EyeCheckItemPlace target)
		{
			DragEnabled = false;
			Collider.enabled = false;
			_soundManager.PlaySfx("tap_good");
			target.PlaceItem(this);
		}

		protected override void OnTargetPlaceFailed()
		{
			_soundManager.PlaySfx("tap_fail");
			base.OnTargetPlaceFailed();
		}

		protected override void OnClick()
		{
			if (DragEnabled)
			{
				GoToOriginPos();
			}
		} 
		#endregion
	}
}
