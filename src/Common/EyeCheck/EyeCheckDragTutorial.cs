/*
 * Tutorial helper that shows a half-transparent copy of the eye-check instrument moving onto its
 * target while the instrument can be dragged. MakeTutorialGhost clones this object through the DI
 * container, removes this component from the clone and sets its sprites to half alpha.
 * ShowTutorial loops the move, and HideTutorial kills the tween and hides the clone.
 * MakeTutorialGhost must run before either of them.
 */
namespace Common.EyeCheck
{
	using Zenject;

	using DG.Tweening;
	using System.Linq;
	using UnityEngine;
	
	public class EyeCheckDragTutorial : MonoBehaviour, ITutorialItem
	{
		[Inject]
		private DiContainer _diContainer;
		[Inject]
		private TutorialController _tutorialController;

		[SerializeField]
		private EyeCheckItem _instrument;
		[SerializeField]
		private EyeCheckItemPlace _target;

		protected Transform _ghostClone;

		#region ITutorialItem implementation
		public bool HelpAvailable { get { return _instrument.DragEnabled; } }
		#endregion

		#region MonoBehaviour
		private void OnEnable()
		{
			RegisterForTutorial();
		}

		private void OnDisable()
		{
			UnregisterFromTutorial();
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
			if (_ghostClone != null)
			{
				Destroy(_ghostClone.gameObject);
			}

			_ghostClone = _diContainer.InstantiatePrefabForComponent<EyeCheckDragTutorial>(this).transform;
			Destroy(_ghostClone.GetComponent<EyeCheckDragTutorial>());

			_ghostClone.GetComponentsInChildren<tk2dBaseSprite>().ToList().ForEach(delegate (tk2dBaseSprite obj)
			{
				obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 0.5f);
			});
		}

		public void ShowTutorial()
		{
			// The clone restarts 10 units along -z from the original. Each completed move calls
			// ShowTutorial again, so the move repeats after a fresh 1 s delay.
			_ghostClone.position = transform.position - Vector3.forward * 10f;
			_ghostClone.DOMove(_target.transform.position, 1.5f).SetDelay(1f).SetEase(Ease.InOutCubic).OnStart(delegate
			{
				if (!_ghostClone.gameObject.activeSelf)
				{
					_ghostClone.gameObject.SetActive(true);
				}
			}).OnComplete(ShowTutorial);
		}

		public void HideTutorial()
		{
			if (DOTween.IsTweening(_ghostClone))
			{
				DOTween.Kill(_ghostClone);
			}

			if (_ghostClone.gameObject.activeSelf)
			{
				_ghostClone.gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
