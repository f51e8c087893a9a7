/*
 * While pressed, drags the ice pack sideways toward the mouse or finger every frame. The screen
 * position is turned into a world point through the injected camera.
 */
using System;
using UnityEngine;
using Zenject;

namespace Common.IceCollect
{
	public class IceCollectControlButton : AbstractToucheObject
	{
		[Inject(Id = "MainCamera")] private tk2dCamera _camera;

		[SerializeField] private IceCollectIcePack _icePack;

		private Boolean _pressed;

		protected override void Presed()
		{
			_pressed = true;
		}

		protected override void Action()
		{ }

		protected override void Released()
		{
			_pressed = false;
		}

		private Vector3 GetFingerPos()
		{
			if (Input.GetMouseButton(0))
				return Input.mousePosition;

			return Input.GetTouch(0).position;
		}

		void Update()
		{
			if (_pressed)
			{
				var fingerPos = GetFingerPos();
				var point = _camera.ScreenCamera.ScreenToWorldPoint(fingerPos);
				_icePack.MoveTo(point);
			}
		}
	} 
}
