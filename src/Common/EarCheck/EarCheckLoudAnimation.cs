/*
 * Loops a fade on a row of sprites: they fade in one after another at 0.15 s each, hold for 2 s,
 * fade out in reverse order, and the finished sequence restarts itself.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

namespace Common.EarCheck
{
	public class EarCheckLoudAnimation : MonoBehaviour
	{
		[SerializeField]
		private List<tk2dBaseSprite> _loudSprites;


		private void Start()
		{
			StartAnim();
		}

		private void StartAnim()
		{
			Sequence animSequence = DOTween.Sequence();
			_loudSprites.ForEach(delegate (tk2dBaseSprite sprite)
			{
				animSequence.Append(sprite.SetAlpha(1f, 0.15f).SetEase(Ease.Linear));
			});
			_loudSprites.Reverse();
			animSequence.AppendInterval(2f);
			_loudSprites.ForEach(delegate (tk2dBaseSprite sprite)
			{
				animSequence.Append(sprite.SetAlpha(0f, 0.15f).SetEase(Ease.Linear));
			});
			animSequence.OnComplete(StartAnim);
			animSequence.Play();
			// Restores the original order, because the next loop appends its fade-ins from this
			// list.
			_loudSprites.Reverse();
		}
	}
}
