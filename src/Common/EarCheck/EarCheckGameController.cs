/*
 * Runs a listening minigame. A few clip ids are drawn at random from the variants. The first id is
 * voiced and then replayed on a timer. A variant tap that matches through CheckSoundID calls
 * SoundFounded, which drops that id and moves to the next. _variantsToWin is the shared state: its
 * head is the sound in play, its count drives progress, and emptying it ends the game. InitGame
 * must run before StartGame so that the list exists. Music is halved at start and restored when
 * the delayed end runs.
 */
namespace Common.EarCheck
{
	using SoundManager = SoundProvider.SoundManager;

	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	using UnityEngine;

	using Zenject;

	using DigitalRubyShared;

	using SmartLocalization;

	public class EarCheckGameController : BaseHealingMinigameController
	{
		private const int SOUNDS_TO_WIN = 3;
		private const string EAR_CHECK_SOUND_TAG = "EarCheck";

        [Inject]
        private VoiceStepTutorialController _voiceStepTutorial;

		[SerializeField]
		private List<EarCheckVariant> _variants;

		private List<string> _variantsToWin;

		private string _currentSoundID = String.Empty;

		/// <summary>
		/// With 3 to win and 2 still left, progress is (3 - 2) / 3 ≈ 0.33.
		/// </summary>
		protected override float _gameProgress { get { return (SOUNDS_TO_WIN - _variantsToWin.Count) / (float)SOUNDS_TO_WIN; } }

		protected override string _gameElaspedActions { get { return _variantsToWin.Count.ToString(); } }

		#region AbstractMinigame

		public override void InitGame()
		{
			// Ordering by a fresh random key shuffles the ids, and Take keeps at most
			// SOUNDS_TO_WIN of them.
			_variantsToWin = _variants.Select(obj => obj.AudioClipId).OrderBy(obj => UnityEngine.Random.Range(0f, 1f)).Take(SOUNDS_TO_WIN).ToList();
			base.InitGame();
		}

		public override void StartGame()
		{
			base.StartGame();
			RepeatSound();
			_soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 0.5f, 0.5f);

			UpdateProgressBar();
			_progressBar.Show();
		}

		public override void EndGameDelayed()
		{
			base.EndGameDelayed();
			_soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 1f, 0.5f);

			_progressBar.Hide();
			gameObject.SetActive(false);
		}
		#endregion

		public bool CheckSoundID(string soundID)
		{
			return _currentSoundID == soundID;
		}

		public void SoundFounded()
		{
			StopSound();
			CancelInvoke("PlaySoundRepeat");
			_variantsToWin.Remove(_currentSoundID);
			// With the id cleared, CheckSoundID rejects every variant until PlaySoundRepeat picks
			// the next sound 1.5 s later.
			_currentSoundID = String.Empty;
			if (_variantsToWin.Any())
			{
				InvokeRepeating("PlaySoundRepeat", 1.5f, 9f);
			}
			else
			{
				EndGame();
			}

			UpdateProgressBar();
		}

		public override void EndGame()
		{
			_voiceStepTutorial.IsEnable = false;
			base.EndGame();
		}

		public void StopSound()
		{
			_soundManager.StopSound(SoundKeyType.tag, EAR_CHECK_SOUND_TAG);
		}

		public void RepeatSound()
		{
			// Stopping the sound and cancelling the pending loop first keeps a manual replay from
			// overlapping a scheduled one.
			StopSound();
			CancelInvoke("PlaySoundRepeat");

			// Once the last sound is found the game is ending, so there is nothing to repeat.
			if (!_variantsToWin.Any())
			{
				return;
			}
			_currentSoundID = _variantsToWin.First();
			// The instruction voice plays first, and the clip follows in its completion callback;
			// timed replays begin after 12 s and recur every 7 s.
			_soundManager.PlayVoice("v_t_earCheckGame_use", EAR_CHECK_SOUND_TAG, delegate
			{
				_soundManager.PlaySfx(_currentSoundID, EAR_CHECK_SOUND_TAG, null, false, false);
			});
			InvokeRepeating("PlaySoundRepeat", 12f, 7f);
		}

		private void PlaySoundRepeat()
		{
			_currentSoundID = _variantsToWin.First();
            Debug.Log("Play sound: " + _currentSoundID);
			_soundManager.PlaySfx(_currentSoundID, EAR_CHECK_SOUND_TAG, null, false, false);
		}
	}
}
