/*
 * While pressed, moves the linked ice pack each frame toward the border on the side given by the
 * sign of the serialized direction's x; releasing stops it.
 */
using System;
using UnityEngine;

namespace Common.IceCollect
{
	public class IceCollectArrowButton : AbstractToucheObject
	{
		[SerializeField] private IceCollectIcePack _icePack;
		[SerializeField] private Vector3 direction;

		private Boolean _pressed;

		protected override void Presed()
		{
			_pressed = true;
		}

		protected override void Action()
		{
		}

		protected override void Released()
		{
			_pressed = false;
		}

		void Update()
		{
			if (_pressed)
			{
				_icePack.MoveByDirection(direction);
			}
		}
	} 
}
