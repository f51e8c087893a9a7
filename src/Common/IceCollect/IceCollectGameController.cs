/*
 * Runs the ice-collecting minigame. InitGame gives the cube prefabs to the spawner so it can build
 * its pools. StartGame shows the progress bar, starts spawning and sets the voice lines. The ice
 * pack reports each caught cube through CubeCollected, which raises a counter until it reaches the
 * win count and ends the game. Progress and remaining actions are both derived from that counter.
 */
using System.Collections.Generic;
using Games;
using UnityEngine;
using Zenject;

namespace Common.IceCollect
{
	public class IceCollectGameController : BaseHealingMinigameController
	{
		[Inject] private DiContainer _diContainer;
		[Inject] private readonly SoundManager _soundManager;
		[Inject] private VoiceStepTutorialController _voiceStepTutorial;

		[SerializeField] private int _winCubesCount;
		private int _currentCubesCount;

		[SerializeField] private List<IceCollectIceController> _iceCubesPrefabs;
		[SerializeField] private IceCollectIceSpawner _iceSpawner;

		protected override float _gameProgress
		{
			// The cast to float makes 3 of 10 give 0.3 rather than integer division's 0.
			get { return (float)_currentCubesCount / _winCubesCount; }
		}

		protected override string _gameElaspedActions
		{
			// Cubes still needed, as text: a win count of 10 with 3 collected gives "7".
			get { return (_winCubesCount - _currentCubesCount).ToString(); }
		}

		public override void InitGame()
		{
			_iceSpawner.Init(_iceCubesPrefabs);
			base.InitGame();
		}

		public override void StartGame()
		{
			UpdateProgressBar();
			_progressBar.Show();
			_iceSpawner.StartSpawn();
			//START VOICE
			_soundManager.PlayVoice("v_collectIce_begin");
			_voiceStepTutorial.SetTutorialLines(new List<string>() { "v_t_collectIceGame" });

			base.StartGame();
		}

		public override void EndGame()
		{
			_soundManager.PlaySfx("tap_good");
			_iceSpawner.StopSpawn();

			_voiceStepTutorial.IsEnable = false;

			base.EndGame();
		}

		public override void EndGameDelayed()
		{
			_progressBar.Hide();
			base.EndGameDelayed();
		}

		public void CubeCollected()
		{
			_currentCubesCount++;
			_soundManager.PlaySfx("d_icedrop");
			//PLAY ICE Drop SFX
			if (!_rightVoicePlaying)
			{
				_rightVoicePlaying = true;
				_soundManager.PlayVoice(new List<string>() { "v_welldone1", "v_welldone2", "v_welldone3" }.GetRandomItem(), string.Empty, () => Invoke("RightSoundPlayingComplete", 2.0f));
			}

			UpdateProgressBar();

			// The state check stops EndGame from running again when cubes land after the game has
			// ended.
			if (_currentCubesCount >= _winCubesCount && _gameState == GameState.InProgress)
			{
				EndGame();
			}
		}

		private bool _rightVoicePlaying = false;

		private void RightSoundPlayingComplete()
		{
			_rightVoicePlaying = false;
		}
	}
}
