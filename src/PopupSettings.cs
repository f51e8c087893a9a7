/*
 * Runs the fullscreen settings popup with staged animations. On show, the background fades in,
 * then the buttons scale up, then the texts fade in. On hide, the same steps run in reverse order.
 * OnEnable resets everything to the hidden state and picks the credits layout that matches the
 * screen's aspect ratio. Each step takes _stepTime.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PopupSettings : PopupScreenFullscreen
{
	[Space(10)]
	[Header("Popup settings")]

	[SerializeField]
	private Transform _authors4x3 = null;
	[SerializeField]
	private Transform _authors16x9 = null;

	[SerializeField]
	private List<Transform> _buttons = null;
	[SerializeField]
	private List<TextMeshPro> _texts = null;

	private const float _stepTime = 0.25f;

	protected override void OnShow(System.Action callback)
	{
		var sequence = DOTween.Sequence();

		sequence.Append(mainBG.SetAlpha(1, _stepTime, null).SetEase(Ease.OutCubic));

		// A callback adds no time to a sequence, so the interval after it waits for the tweens it
		// started. Showing takes about 0.75 seconds in total.
		sequence.AppendCallback(() => { _buttons.ForEach(obj => { obj.DOScale(Vector3.one, _stepTime).SetEase(Ease.OutCubic); }); });
		sequence.AppendInterval(_stepTime);

		sequence.AppendCallback(() => { _texts.ForEach(obj => { obj.SetAlpha(1, _stepTime).SetEase(Ease.OutCubic); }); });
		sequence.AppendInterval(_stepTime);

		sequence.AppendCallback(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});

		sequence.Play();
	}

	protected override void OnHide(System.Action callback)
	{
		var sequence = DOTween.Sequence();

		sequence.AppendCallback(() => { _texts.ForEach(obj => { obj.SetAlpha(0, _stepTime).SetEase(Ease.InCubic); }); });
		sequence.AppendInterval(_stepTime);

		sequence.AppendCallback(() => { _buttons.ForEach(obj => { obj.DOScale(Vector3.zero, _stepTime).SetEase(Ease.InCubic); }); });
		sequence.AppendInterval(_stepTime);

		// Hiding takes 0.25 × 3 + 0.1 = 0.85 seconds before the callback runs.
		sequence.Append(mainBG.SetAlpha(0, _stepTime, null).SetEase(Ease.InCubic));
		sequence.AppendInterval(0.1f);

		sequence.AppendCallback(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});

		sequence.Play();
	}

	private void OnEnable()
	{
		// Resets to fully hidden so that each OnShow animates from zero, even when the popup is
		// opened again.
		mainBG.SetAlpha(0, 0, null);
		_buttons.ForEach(obj => { obj.localScale = Vector3.zero; });
		_texts.ForEach(obj => { obj.SetAlpha(0, 0); });

		switch (DeviceInfo.DeviceAspectRatio)
		{
			// The 2:1 and 16:9 ratios both use the 16:9 credits layout. Every other ratio uses the
			// 4:3 one.
			case DeviceAspectRatio.ratio_2x1:
			case DeviceAspectRatio.ratio_16x9:
				_authors4x3.gameObject.SetActive(false);
				_authors16x9.gameObject.SetActive(true);
				break;
			default:
				_authors4x3.gameObject.SetActive(true);
				_authors16x9.gameObject.SetActive(false);
				break;
		}
	}

	[ContextMenu("Find all buttons and texts")]
	private void FindAllButtonsAndTexts()
	{
		// An editor helper that fills both lists from all children, including inactive ones.
		_texts = GetComponentsInChildren<TextMeshPro>(true).ToList();
		_buttons = GetComponentsInChildren<tk2dUIItem>(true).Select(obj => obj.transform).ToList();
	}
}
