/*
 * Shows a drag hint for one product: a half-transparent copy of this object repeatedly flies from
 * here to the product's target. The component registers with the tutorial controller while enabled
 * and unregisters when disabled. HelpAvailable reports when a hint makes sense. MakeTutorialGhost
 * must run before ShowTutorial or HideTutorial, since both use the clone it creates.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CollectProduct
{
    public class CollectProductDragTutorial : MonoBehaviour, ITutorialItem
    {
        #region Inject

        [Inject]
        private DiContainer _diContainer;

        [Inject]
        private TutorialController _tutorialController;

        #endregion

        #region Serialized Fields

        [SerializeField]
        private CollectProductProductController _instrument;

        protected Transform _ghostClone;

        #endregion

        private void OnEnable()
        {
            RegisterForTutorial();
        }

        private void OnDisable()
        {
            UnregisterFromTutorial();
        }

        #region Implementation of ITutorialItem

        public bool HelpAvailable
        {
            // Help is offered only while the product can be dragged, its target expects this
            // product's id, and the game is in progress.
            get { return _instrument.DragEnabled 
            && _instrument.ProductTarget != null && _instrument.ProductTarget.Compare(_instrument.ProductId)
                && _instrument.ProductController.GameState == GameState.InProgress; }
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
            // Any earlier clone is destroyed first, so only one exists at a time.
            if (_ghostClone != null)
            {
                Destroy(_ghostClone.gameObject);
            }
            _ghostClone = _diContainer.InstantiatePrefabForComponent<CollectProductDragTutorial>(this).transform;
            // The copy's own tutorial component is destroyed, and its sprites are set to half
            // alpha so it reads as a ghost.
            Destroy(_ghostClone.GetComponent<CollectProductDragTutorial>());
            _ghostClone.GetComponentsInChildren<tk2dBaseSprite>().ToList().ForEach(obj =>
            {
                obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 0.5f);
            });
        }

        public void ShowTutorial()
        {
            // Each pass restarts from this object's position shifted 10 units along negative z.
            _ghostClone.position = transform.position - Vector3.forward * 10;
            // Waits 1 s, moves for 1.5 s, then calls ShowTutorial again from OnComplete, looping
            // until HideTutorial kills the tween.
            _ghostClone.DOMove(_instrument.ProductTarget.transform.position, 1.5f).SetDelay(1).SetEase(Ease.InOutCubic)
                .OnStart(() =>
                {
                    if (!_ghostClone.gameObject.activeSelf)
                    {
                        _ghostClone.gameObject.SetActive(true);
                    }
                }).OnComplete(ShowTutorial);
        }

        public void HideTutorial()
        {
            // The tween is stopped first so a pending OnStart cannot reactivate the clone after it
            // is hidden.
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
