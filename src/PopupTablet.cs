/*
 * Runs the tablet popup that lists the current cycle's characters. Awake creates one button per
 * disease config from the matching prefab and fills the pivots in order. OnShow plays the tablet
 * sounds once and slides the tablet in. When the cycle is complete, OnHide loads the runner level
 * instead of doing a normal hide.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Cycle;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PopupTablet : PopupScreenFullscreen
{
	private const string TABLET_VIBRO_SFX = "tablet_vibro";
	private const string SELECT_CHARACTER_VOICE = "v_select_char";
	private const string JUST_HEALED_VOICE = "v_disease_end2";
	private const string POPUP_TABLET_AUDIO_TAG = "Gui.PopupTablet.Audio";

	[Inject]
	private readonly LevelChanger _levelChanger;
	[Inject]
	private readonly DiContainer _diContainer;
	[Inject]
	private readonly GameplayCycleHolder _cycleHolder;
	[Inject]
	private readonly SoundsChecker _soundManager;
	[Inject]
	private readonly GameData _gameData;

	[SerializeField]
	private Transform _popupCloseButton;
	[SerializeField]
	private Transform _exitCycleButton;

	[SerializeField]
	private List<PopupTabletCharacterButton> _buttonsPrefabs;
	[SerializeField]
	private List<Transform> _buttonsPivots;

	[SerializeField]
	private Transform _tablet;

	private bool _voicePlayed;

	private void Awake()
	{
		DetectCurrentCloseButton();

		// A separate copy, so taking pivots off the front leaves the serialized list unchanged. It
		// needs at least as many pivots as there are configs.
		var pivotsCopy = _buttonsPivots.Select(obj => obj).ToList();

		var showDelay = 0.25f;
		_cycleHolder.CurrentCycle.DiseaseConfigs.ForEach(config =>
		{
			var buttonInstance = _diContainer.InstantiatePrefabForComponent<PopupTabletCharacterButton>(
				_buttonsPrefabs.Find(obj => obj.Character == config.Character));

			var parent = pivotsCopy[0];
			pivotsCopy.RemoveAt(0);

			buttonInstance.transform.SetParent(parent);

			buttonInstance.transform.localPosition = Vector3.zero;
			buttonInstance.transform.localScale = Vector3.one;

			buttonInstance.Init(config);
			buttonInstance.Show(showDelay);
			// Buttons appear one after another, with delays of 0.25, 0.5, 0.75 seconds and so on.
			showDelay += 0.25f;
		});
	}

	private void DetectCurrentCloseButton()
	{
		// Only the main menu shows the plain close button. Every other level shows the exit-cycle
		// button.
		var isMainMenu = _levelChanger.CurrentLevel == LevelId.MainMenu;

		if (_popupCloseButton.gameObject.activeSelf != isMainMenu)
		{
			_popupCloseButton.gameObject.SetActive(isMainMenu);
		}
		if (_exitCycleButton.gameObject.activeSelf != !isMainMenu)
		{
			_exitCycleButton.gameObject.SetActive(!isMainMenu);
		}
	}

	protected override void OnShow(System.Action callback)
	{
		base.OnShow(callback);

		if (_cycleHolder.CurrentCycle.CycleComplete)
		{
			// While the cycle is complete, input stays off until OnHide turns it back on.
			tk2dUIManager.Instance.InputEnabled = false;
		}

		// The sounds play only on the first show of this instance.
		if (!_voicePlayed)
		{
			_soundManager.PlaySfx(TABLET_VIBRO_SFX, POPUP_TABLET_AUDIO_TAG);
			if (_cycleHolder.CurrentCycle.DiseaseConfigs.Any(a => a.JustHealed))
			{
				_soundManager.PlayVoice(JUST_HEALED_VOICE, POPUP_TABLET_AUDIO_TAG);
			}
			else
			{
				_soundManager.PlayVoice(SELECT_CHARACTER_VOICE, POPUP_TABLET_AUDIO_TAG);
			}
			_voicePlayed = true;
		}
		_tablet.DOLocalMoveY(0f, 0.8f).SetDelay(1.5f).SetEase(Ease.OutExpo);
	}

	protected override void OnHide(System.Action callback)
	{
		_soundManager.StopSound(SoundKeyType.tag, POPUP_TABLET_AUDIO_TAG);
		if (_cycleHolder.CurrentCycle.CycleComplete)
		{
			// On this path the base hide is skipped, and loading the runner level in Rewind mode
			// takes the place of the popup close.
			_gameData.RunnerType = GoToPatientRunnerType.Rewind;
			_levelChanger.StartLoadLevel(LevelId.Runner);
			tk2dUIManager.Instance.InputEnabled = true;
		}
		else
		{
			base.OnHide(callback);
		}
	}
}
