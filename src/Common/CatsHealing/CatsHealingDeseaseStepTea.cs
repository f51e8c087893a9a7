/*
 * Runs the tea step of the cat healing scene. On Init it subscribes to each cat's events and
 * registers as a tutorial item. On entry a voice line plays while the mom fetches tea, and her
 * callback enables tea and cats and turns help on. Clicking a cat sends the first unused tea to
 * it. When the tea-taken counter reaches zero, the step exits, unregisters, sends the mom out and
 * disables everything. The tutorial ghost is a faded copy of an unused tea moving toward a cat
 * that is not yet healed.
 */
using System;
using System.Collections.Generic;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingDeseaseStepTea : DiseaseBaseStep, ITutorialItem
    {
        [SerializeField]
        private List<CatsHealingTea> _tea;
        [SerializeField]
        private CatsHealingMomsController _mom;
        [SerializeField]
        private List<CatsHealingTeaCat> _cats;
        [Inject]
        private DiContainer _diContainer;
        [Inject]
        private TutorialController _tutorialController;
        [Inject]
        private SoundsChecker _soundManager;
        [Inject]
        private VoiceStepTutorialController _voiceStepTutorial;


        [SerializeField]
        private int _catsLeft = 3;

        private bool _isStarted;

        /// <summary>
        /// Help turns on once the mom has the tea, and turns off when the last tea is sent.
        /// </summary>
        public bool HelpAvailable => _isStarted;

        private Vector3 _startPoint;

        private Transform _ghost;

        /// <summary>
        /// Cat events are subscribed here, once per Init, and removed only in OnDisable.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _cats.ForEach(a=>
            {
                a.OnTakedTea += TeaTaken;
                a.OnClick += GetTea;
            });
            RegisterForTutorial();
        }

        public override void StepEnter()
        {
            base.StepEnter();
            _soundManager.PlayVoice("v_catHealing_tea", string.Empty, null);
            // Tea and cats are enabled, and help switched on, only inside the mom's callback.
            _mom.GetTea(()=>
            {
                _voiceStepTutorial.SetTutorialLines(new List<string>{"v_t_catHealing_tea"});
                _tea.ForEach(a => a.enabled = true);
                _cats.ForEach(a => a.enabled = true);
                _isStarted = true;
            });
        }

        private void TeaTaken()
        {
            // The check is == 0, so with the default of 3 the third TeaTaken call ends the step.
            if (--_catsLeft == 0)
            {
                StepExit();
            }
        }

        public void GetTea(CatsHealingTeaCat target)
        {
            _tea.Find(a=>!a.Used).ToTarget(target);
            // Example: starting at 3, two teas taken leave 1, so the click that sends the last tea
            // sets _isStarted to false and no further hint is offered.
            if (_catsLeft == 1)
            {
                _isStarted = false;
            }
        }

        protected override void StepExit()
        {
            base.StepExit();
            UnregisterFromTutorial();
            _mom.GoOut(null);
            _voiceStepTutorial.IsEnable = false;
            _tea.ForEach(a=> a.enabled = false);
            _cats.ForEach(a=> a.enabled = false);
        }

        private void OnDisable()
        {
            _cats.ForEach(a=>
            {
                a.OnTakedTea -= TeaTaken;
                a.OnClick -= GetTea;
            });
        }

        #region TUTORIAL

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
            if (_ghost != null)
            {
                UnityEngine.Object.Destroy(_ghost.gameObject);
            }
            var tea = _tea.Find(a => !a.Used);
            if (tea == null)
            {
                return;
            }
            // The ghost copies the tea's world position, rotation and world scale, and _startPoint
            // keeps that position for every loop of ShowTutorial.
            _ghost = _diContainer.InstantiatePrefabForComponent<CatsHealingTea>(tea).transform;
            _ghost.position = tea.transform.position;
            _ghost.rotation = tea.transform.rotation;
            _ghost.localScale = tea.transform.lossyScale;
            _startPoint = _ghost.position;

            Destroy(_ghost.GetComponent<CatsHealingTea>());
            Destroy(_ghost.GetComponent<Collider>());
            // Only the alpha of the child sprite's color changes, to 0.5, and its RGB values are
            // kept.
            var tk2dSprite = _ghost.GetComponentInChildren<tk2dBaseSprite>();
            tk2dSprite.color = new Color(tk2dSprite.color.r, tk2dSprite.color.g, tk2dSprite.color.b, 0.5f);
        }

        public void ShowTutorial()
        {
            // Requires MakeTutorialGhost to have created _ghost. Each loop restarts 20 units along
            // negative Z from the stored start, moves to the first unhealed cat at the same Z
            // offset, and repeats via OnComplete.
            _ghost.position = _startPoint - Vector3.forward * 20;
            _ghost.DOMove(_cats.Find(a=> !a.IsHealed).transform.position - Vector3.forward * 20, 1.5f)
                .SetDelay(1).SetEase(Ease.InOutCubic)
                .OnStart(() => {
                    if (!_ghost.gameObject.activeSelf) {
                        _ghost.gameObject.SetActive(true);
                    }
                })
                .OnComplete(ShowTutorial);
        }

        public void HideTutorial()
        {
            // Killing the tween before hiding keeps OnComplete from restarting the loop.
            if (DOTween.IsTweening(_ghost))
            {
                DOTween.Kill(_ghost);
            }
            if (_ghost.gameObject.activeSelf)
            {
                _ghost.gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
