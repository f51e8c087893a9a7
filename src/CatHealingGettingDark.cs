/*
 * Moves the main camera to a set point over one second while zooming it from 1 to 4. When the move
 * completes, it swaps which sprites are visible and fades in a dark overlay. It then calls
 * StepExit by name 1.5 seconds later.
 */
using System.Collections.Generic;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CatHealingGettingDark : DiseaseBaseStep
{
	[Inject(Id = "MainCamera")] tk2dCamera _camera;

	[SerializeField] private Transform _cameraPos;
	[SerializeField] private List<tk2dBaseSprite> _spriteToopacity;
	[SerializeField] private List<tk2dBaseSprite> _spritesToShow;
	[SerializeField] private tk2dSprite _spriteDark;
	
	public override void StepEnter()
	{
		_camera.transform
			.DOMove(_cameraPos.position, 1f)
			.SetEase(Ease.InOutSine)
			.OnStart(() => { DOTween.To(x => _camera.ZoomFactor = x, 1f, 4f, 1f); })
			.OnComplete(() =>
			{
				_spriteToopacity.ForEach(a => a.SetAlpha(0));
				_spritesToShow.ForEach(a => a.SetAlpha(1));
				// The overlay fade waits half a second, so it begins after the sprite swap.
				_spriteDark.SetAlpha(0.79f, 1).SetDelay(.5f).SetEase(Ease.InCubic); 
				
				Invoke("StepExit", 1.5F);
			});
	}
}
