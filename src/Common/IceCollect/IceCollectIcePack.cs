/*
 * Moves the ice pack sideways by finger drag or arrow buttons. Each caught cube is animated along
 * a path into the pack, then reported to the game controller and returned to its pool.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Games;
using UnityEngine;
using tk2dAnchor = tk2dBaseSprite.Anchor;

namespace Common.IceCollect
{
	public class IceCollectIcePack : MonoBehaviour
	{
		[SerializeField] private IceCollectGameController _gameController;
		
		[SerializeField] private List<Transform> _iceCubePath;

		[SerializeField] private Transform _leftBorder;
		[SerializeField] private Transform _rightBorder;

		[SerializeField] private float _moveSpeedByArrows = 7;

		public void MoveTo(Vector3 newPos)
		{
			var curPos = transform.position;
			newPos.y = curPos.y;
			newPos.z = curPos.z;
			// Covers a fifth of the remaining gap on each call, so the pack eases toward the
			// finger over several frames.
			transform.position = Vector3.Lerp(curPos, newPos, 0.2f);
		}

		public void MoveByDirection(Vector3 direction)
		{
			// Unity's Mathf.Sign returns 1 for zero, so a zero x heads right.
			Transform border = Mathf.Sign(direction.x) == 1.0f ? _rightBorder : _leftBorder;
			var curPos = transform.position;
			var target = new Vector3(border.position.x, curPos.y, curPos.z);

			transform.position = Vector3.MoveTowards(curPos, target, _moveSpeedByArrows * Time.deltaTime);
		}

		public void AddIceCube(IceCollectIceController iceCube)
		{
			// Stops the falling tween so it can't fight the path animation.
			if (DOTween.IsTweening(iceCube.transform))
				DOTween.Kill(iceCube.transform);

			var oldParent = iceCube.transform.parent;
			iceCube.transform.SetParent(transform);

			iceCube.transform.position = new Vector3(iceCube.transform.position.x, iceCube.transform.position.y, _iceCubePath[0].position.z);
			iceCube.transform.DOLocalPath(_iceCubePath.Select(obj => obj.localPosition).ToArray(), 15, PathType.CatmullRom, PathMode.Full3D)
				.SetSpeedBased()
				.OnComplete(() =>
					{
						iceCube.Release();
						_gameController.CubeCollected();
						iceCube.transform.SetParent(oldParent);
					});
		}
	}
}
