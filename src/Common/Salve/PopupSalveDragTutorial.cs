/*
 * Shows a drag hint for one shelf product. While enabled, it is registered as a tutorial item and
 * offers help only when the product is still draggable and the mixer would accept its id.
 * MakeTutorialGhost builds a half-transparent copy of this object. ShowTutorial loops that copy
 * from here to the mixer until HideTutorial kills the tween and hides the copy.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.Salve
{
	public class PopupSalveDragTutorial : MonoBehaviour, ITutorialItem
	{
		[Inject] private DiContainer _diContainer;
		[Inject] private TutorialController _tutorialController;
		
		[SerializeField] private PopupSalveProduct _instrument;

		protected Transform _ghostClone;
	
		private void OnEnable()
		{
			RegisterForTutorial();
		}

		private void OnDisable()
		{
			UnregisterFromTutorial();
		}


		public bool HelpAvailable
		{
			get { return _instrument.DragEnabled && _instrument.Mixer.Compare(_instrument.ProductId); }
		}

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
			// Any earlier ghost is destroyed, so only one copy exists at a time.
			if (_ghostClone != null)
				Destroy(_ghostClone.gameObject);

			_ghostClone = _diContainer.InstantiatePrefabForComponent<PopupSalveDragTutorial>(this).transform;
			// Only the visuals of the copy are kept; its copy of this component is destroyed.
			Destroy(_ghostClone.GetComponent<PopupSalveDragTutorial>());
			_ghostClone.GetComponentsInChildren<tk2dBaseSprite>().ToList()
				.ForEach(obj => obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 0.5f));
		}

		public void ShowTutorial()
		{
			// Each loop starts at this object's position, offset 10 units along negative z.
			_ghostClone.position = transform.position - Vector3.forward * 10;
			// OnComplete calls ShowTutorial again, so the ghost restarts from here after a
			// one-second delay until HideTutorial kills it.
			_ghostClone.DOMove(_instrument.Mixer.transform.position, 1.5f).SetDelay(1).SetEase(Ease.InOutCubic).OnStart(() =>
			{
				if (!_ghostClone.gameObject.activeSelf)
					_ghostClone.gameObject.SetActive(true);
			}).OnComplete(ShowTutorial);
		}
		
		public void HideTutorial()
		{
			if (DOTween.IsTweening(_ghostClone))
				DOTween.Kill(_ghostClone);

			if (_ghostClone.gameObject.activeSelf)
				_ghostClone.gameObject.SetActive(false);
		}
	}
}
