/*
 * Runs the fruit-ninja round, which ends after 10 cuts or after 30 s in progress, whichever comes
 * first. InitGame sets up the launcher and hides the cup 15.36 units below its place. Once the
 * view is shown, a sequence waits 2 s, slides the mini cup down, raises the cup back and starts
 * launching. EndFruitNinja sets the Finishing state, which stops the timer and the cut check, then
 * halts launches and calls EndGame 3 s later.
 */
using DG.Tweening;

using UnityEngine;

namespace Games.FruitNinja
{
	public class FruitNinjaGameController : BaseHealingMinigameController
	{
		private const float WIN_TIMER = 30f;
		private const int FRUITS_CUTS_COUNT_TO_WIN = 10;

		[SerializeField]
		private FruitNinjaFruitLaucher _fruitLaucher;

		[SerializeField]
		private string _beginVoice;

		[SerializeField]
		private Transform _miniCup;
		[SerializeField]
		private Transform _cup;
		private Vector3 _cupOriginPoint;

		private float _gameTimer;
		private int _currentFruitCuts;

		public void FruitCuted()
		{
			_currentFruitCuts++;
			if (_currentFruitCuts >= FRUITS_CUTS_COUNT_TO_WIN && _gameState == GameState.InProgress)
			{
				EndFruitNinja();
			}
		}

		#region BaseHealingMinigameController
		public override void InitGame()
		{
			_fruitLaucher.Init();
			_cupOriginPoint = _cup.localPosition;
			_cup.localPosition = _cup.localPosition + Vector3.down * 15.36f;
			base.InitGame();
		}

		public override void StartGame()
		{
			_soundManager.PlayVoice(_beginVoice);
			OnShowed += delegate
			{
				DOTween.Sequence().AppendInterval(2f).Append(_miniCup.DOLocalMove(_miniCup.localPosition + Vector3.down * 15.36f, 0.5f))
					.AppendInterval(0.2f)
					.Append(_cup.DOLocalMove(_cupOriginPoint, 0.5f))
					.AppendCallback(_fruitLaucher.StartLaucher).Play();
			};

			base.StartGame();
		}

		protected override void Update()
		{
			if (_gameState == GameState.InProgress)
			{
				_gameTimer += Time.deltaTime;
				if (_gameTimer >= WIN_TIMER)
				{
					EndFruitNinja();
				}
			}

			base.Update();
		} 
		#endregion

		private void EndFruitNinja()
		{
			_gameState = GameState.Finishing;
			_fruitLaucher.StopLaucher();
			Invoke("EndGame", 3f);
		}
	}
}
