/*
 * A tappable answer tile for the ear-check game that is also a tutorial target, with help offered
 * only while it holds the current sound. A matching tap reports SoundFounded, turns the collider
 * off for good, spins and grows a green light, then shrinks the tile away. A wrong tap stops the
 * sound and plays a fail effect whose completion replays the prompt. The tile then wobbles with
 * its collider off until the wobble chain ends.
 */
namespace Common.EarCheck
{
	using Zenject;

	using DG.Tweening;
	using UnityEngine;
	
	public class EarCheckVariant : AbstractButton, ITutorialItem
	{
		[Inject]
		private readonly IDebugService _debugService;
		[Inject]
		private readonly TutorialController _tutorialController;

		[SerializeField]
		private EarCheckGameController _gameController;
		[SerializeField]
		private Transform _greenLight;
		[SerializeField]
		private BoxCollider _boxCollider;
		[SerializeField]
		private string _audioClipID;

		[SerializeField]
		private Transform _helpPrefab;
		private Transform _helpObj;

		public string AudioClipId { get { return _audioClipID; } }

		#region ITutorialItem implementation
		public bool HelpAvailable { get { return _gameController.CheckSoundID(_audioClipID); } }
		#endregion

		#region AbstractButton
		protected override void ButtonAction()
		{
			if (_gameController.CheckSoundID(_audioClipID))
			{
				_debugService.Log("GAME", "Ear check pick right variant", Color.green);
				SoundManager.PlaySfx("tap_good");

				_gameController.SoundFounded();
				// The collider stays off after a correct pick, so the tile cannot be answered
				// twice.
				_boxCollider.enabled = false;
				// At 120 degrees per second, each relative 180-degree turn takes 1.5 s, so the ten
				// incremental loops spin the light five full turns over 15 s.
				_greenLight.DORotate(new Vector3(0f, 0f, 180f), 120f).SetRelative().SetSpeedBased().SetEase(Ease.Linear).SetLoops(10, LoopType.Incremental);
				_greenLight.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutCubic).OnComplete(delegate
				{
					transform.DOScale(Vector3.zero, 0.35f).SetDelay(0.5f).SetEase(Ease.InBack);
				});
			}
			else
			{
				_gameController.StopSound();
				SoundManager.PlaySfx("tap_fail", string.Empty, _gameController.RepeatSound);
				// Taps are blocked until the last rotation back to zero re-enables the collider.
				_boxCollider.enabled = false;
				transform.DORotate(new Vector3(0f, 0f, 20f), 0.15f).SetEase(Ease.InCubic).OnComplete(delegate
				{
					transform.DORotate(new Vector3(0f, 0f, -20f), 0.15f).SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo).OnComplete(delegate
					{
						transform.DORotate(Vector3.zero, 0.15f).SetEase(Ease.OutCubic).OnComplete(delegate
						{
							_boxCollider.enabled = true;
						});
					});
				});
			}
		}
		#endregion

		#region MonoBehaviour
		protected override void OnEnable()
		{
			base.OnEnable();
			RegisterForTutorial();
			// The light starts at zero scale so that the success animation grows it to full size.
			_greenLight.localScale = Vector3.zero;
		}

		protected override void OnDisable()
		{
			UnregisterFromTutorial();
			base.OnDisable();
		}
		#endregion

		#region ITutorialItem implementation
		public void RegisterForTutorial()
		{
			_tutorialController.RegisterItem(this);
		}

		public void UnregisterFromTutorial()
		{
			_tutorialController.UnregisterItem(this);
		}

		public void MakeTutorialGhost()
		{
			// Only one help object is created; later calls keep the existing one.
			if (_helpObj != null)
			{
				return;
			}

			_helpObj = Instantiate(_helpPrefab);
			_helpObj.SetParent(transform);
			GameObjectExtensions.SetLayerRecursively(_helpObj.gameObject, gameObject.layer);
		}

		public void ShowTutorial()
		{
			_helpObj.position = transform.position - Vector3.forward;
			_helpObj.gameObject.SetActive(true);
		}

		public void HideTutorial()
		{
			_helpObj.gameObject.SetActive(false);
		}
		#endregion
	}
}
