/*
 * Drives an on-screen progress panel. Show and Hide slide the panel between two scene anchors.
 * UpdateProgressBar sets the counter text and moves the bar, either snapping it or animating it
 * toward the new value. The remaining methods switch the counter and the character portraits on or
 * off. PickRightPortrait reads the current character from the injected gameplay cycle, so that
 * cycle must exist when it is called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using Zenject;
using System;
using Common.Cycle;

public class GUIProgressBarController : MonoBehaviour
{
	[Inject]
	private GameplayCycleHolder _cycleHolder;

	[SerializeField]
	private tk2dUIProgressBar _progressBar;
	[SerializeField]
	private Transform _progressDescription;
	[SerializeField]
	private Transform _counter;
	[SerializeField]
	private TMP_Text _counterText;

	[SerializeField]
	private List<GUIProgressBarCharacterPortrait> _portraits = null;
	[SerializeField]
	private GameObject _mamaIcon = null;

	[SerializeField]
	private Transform _showPoint;
	[SerializeField]
	private Transform _hidePoint;

	/// <summary>
	/// Holds the running bar animation so a newer value can stop it; OnComplete sets it back to
	/// null.
	/// </summary>
	private Tweener _progressBarTweener;

	public void Show()
	{
		// Stops any running move on this transform so that a Show and a Hide called close together
		// do not pull against each other.
		if (DOTween.IsTweening(transform))
		{
			DOTween.Kill(transform);
		}
		transform.DOMove(_showPoint.position, 0.35f);
	}

	public void Hide()
	{
		if (DOTween.IsTweening(transform))
		{
			DOTween.Kill(transform);
		}
		transform.DOMove(_hidePoint.position, 0.35f);
	}

	public void UpdateProgressBar(float value, string newCounter)
	{
		if (_counterText.text != newCounter)
		{
			_counterText.text = newCounter;
		}
		
		// If the value has not changed, the method returns here and leaves any running animation
		// alone.
		if (Math.Abs(_progressBar.Value - value) < Mathf.Epsilon)
		{
			return;
		}

		if (_progressBarTweener != null && _progressBarTweener.IsPlaying())
		{
			_progressBarTweener.Kill();
		}

		// Small steps snap straight to the target. For example, going from 0.40 to 0.43 snaps,
		// while going from 0.40 to 0.60 animates over 0.35 seconds.
		if (Mathf.Abs(_progressBar.Value - value) < 0.05f)
		{
			_progressBar.Value = value;
			return;
		}

		_progressBarTweener = DOTween.To(() => _progressBar.Value, newValue => _progressBar.Value = newValue, value, 0.35f)
			.SetEase(Ease.InOutCubic).SetUpdate(UpdateType.Fixed, true).OnComplete(() => _progressBarTweener = null);
	}

	public void SetCounterState(bool state)
	{
		if (_counter.gameObject.activeSelf != state)
		{
			_counter.gameObject.SetActive(state);
		}
		if (_progressDescription.gameObject.activeSelf != state)
		{
			_progressDescription.gameObject.SetActive(state);
		}
	}

	private void Start()
	{
		// Starts the panel off screen, so the first Show always slides it in from the hide point.
		transform.position = _hidePoint.position;
	}

	public void PickRightPortrait()
	{
		var nextCharacter = _cycleHolder.CurrentCycle.CurrentCharacter;

		_portraits.ForEach(obj =>
		{
			// Turns on every portrait whose id matches the current character and turns off all the
			// others. The active state is only written when it differs.
			if (obj.gameObject.activeSelf != (obj.CharacterId == nextCharacter))
			{
				obj.gameObject.SetActive(obj.CharacterId == nextCharacter);		
			}
		});
	}

	public void DisablePortraits()
	{
		_portraits.ForEach(obj =>
		{
			if (obj.gameObject.activeSelf)
			{
				obj.gameObject.SetActive(false);
			}
		});
	}

	public void PickMamaPortrait()
	{
		_mamaIcon.SetActive(true);
	}

	public void DisableMamaPortrait()
	{
		_mamaIcon.SetActive(false);
	}
}
