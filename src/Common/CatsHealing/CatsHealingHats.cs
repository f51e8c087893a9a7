/*
 * Draggable hat that the player drops into the CatsHealingHatsBasket given through SetTarget. A
 * drop there hands the hat to AddHat and plays a sound. Enabling turns the collider on and
 * registers the hat with the tutorial controller, and disabling reverses both. AddHat disables the
 * hat, so a collected hat is no longer offered as help. For the tutorial, a half-transparent copy
 * loops from the hat to the basket.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingHats : DragAndClickAndUpdateItem<int, CatsHealingHatsBasket>, ITutorialItem
    {
        [SerializeField] private GameObject _hair;

        private CatsHealingHatsBasket _basketTarget;

        [Inject] private DiContainer _diContainer;
        [Inject] private TutorialController _tutorialController;

        [Inject] private SoundManager _soundManager;
        public bool HelpAvailable => enabled;

        protected override void OnEnable()
        {
            base.OnEnable();
            Collider.enabled = true;
            RegisterForTutorial();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Collider.enabled = false;
            UnregisterFromTutorial();
        }

        /// <summary>
        /// Null until SetTarget is called.
        /// </summary>
        protected override CatsHealingHatsBasket _target => _basketTarget;

        protected override void OnStartDrag()
        {
            base.OnStartDrag();
            // Kills any tween still moving this hat, so it cannot pull against the drag.
            transform.DOKill();
            if (_hair != null)
            {
                _hair.SetActive(true);
            }
        }

        protected override void OnTargetPlace(CatsHealingHatsBasket target)
        {
            target.AddHat(this);
            _soundManager.PlaySfx("tap_good");
        }

        public void SetTarget(CatsHealingHatsBasket target)
        {
            _basketTarget = target;
        }

        protected override void GoToOriginPosEnd()
        {
            base.GoToOriginPosEnd();
            if (_hair != null)
            {
                _hair.SetActive(false);
            }
        }

        public void RegisterForTutorial()
        {
            _tutorialController.RegisterItem(this);
        }

        public void UnregisterFromTutorial()
        {
            _tutorialController.UnregisterItem(this);
        }

        private Transform _ghost;

        /// <summary>
        /// Must run before ShowTutorial or HideTutorial, because both dereference _ghost. Calling
        /// it again destroys the old ghost first, so only one ghost exists.
        /// </summary>
        public void MakeTutorialGhost()
        {
            if (_ghost != null)
            {
                Destroy(_ghost.gameObject);
            }

            // Created through the DI container so the copy's injected fields are filled. The hat
            // script and collider are then removed so the ghost cannot be dragged or hit.
            _ghost = _diContainer.InstantiatePrefabForComponent<CatsHealingHats>(this).transform;
            _ghost.rotation = transform.rotation;
            _ghost.localScale = transform.lossyScale;
            Destroy(_ghost.GetComponent<CatsHealingHats>());
            Destroy(_ghost.GetComponent<Collider>());
            SpriteRenderer spriteRenderer = _ghost.GetComponent<SpriteRenderer>();
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
                0.5f);
        }

        public void ShowTutorial()
        {
            // Each cycle restarts at the hat's spot with z lowered by 20, so the ghost sits at a
            // different depth than the hat.
            _ghost.position = transform.position - Vector3.forward * 20;
            // Waits 1 s, moves for 1.5 s, then calls itself again. The demo repeats every 2.5 s
            // until HideTutorial kills the tween.
            _ghost.DOMove(_basketTarget.transform.position, 1.5f).SetDelay(1f).SetEase(Ease.InOutCubic).OnStart(() =>
            {
                if (!_ghost.gameObject.activeSelf)
                {
                    _ghost.gameObject.SetActive(true);
                }
            }).OnComplete(ShowTutorial);
        }

        public void HideTutorial()
        {
            if (DOTween.IsTweening(_ghost))
            {
                DOTween.Kill(_ghost);
            }

            if (_ghost.gameObject.activeSelf)
            {
                _ghost.gameObject.SetActive(false);
            }
        }
    }
}
