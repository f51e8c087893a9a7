/*
 * Runs the towel-drying step of the cat healing scene. On entry the mom walks out and fetches
 * towels, and only then do towels and cats become active, a voice line play and the step register
 * as a tutorial item. Clicking a cat sends the first unused towel to it. Each dried cat lowers a
 * counter, and at zero the mom walks out again and the step exits. The tutorial loops a
 * half-transparent copy of an unused towel gliding toward a cat that is not yet dry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingDeseaseStepDryCats : DiseaseBaseStep, ITutorialItem
    {
        [SerializeField]
        private List<CatsHealingTowels> _towels;
        [SerializeField]
        private CatsHealingMomsController _mom;
        [SerializeField]
        private List<CatsHealingTowelsCat> _cats;
        [Inject]
        private DiContainer _diContainer;
        [Inject]
        private TutorialController _tutorialController;
        [Inject]
        private SoundsChecker _soundManager;
        [Inject]
        private VoiceStepTutorialController _voiceStepTutorial;

        private Transform _ghost;

        /// <summary>
        /// Help is offered only while this component is enabled and at least one towel is still
        /// unused.
        /// </summary>
        public bool HelpAvailable => enabled && _towels.Any(a => !a.Used);

        /// <summary>
        /// Counts cats still to dry, starting from the inspector value. With the default of 3, the
        /// third OnDryed call brings it to 0 and ends the step.
        /// </summary>
        [SerializeField]
        private int _catsLeft = 3;

        private Vector3 _ghostStartPos;

        #region BASE

        /// <summary>
        /// Cat events are attached here and detached in OnDisable, so the handlers are active only
        /// while this component is enabled.
        /// </summary>
        private void OnEnable()
        {
            _cats.ForEach(a =>
            {
                a.OnDryed += CatsDryed;
                a.OnClick += GetTowel;
                a.OnGetTowel += CatsGetTowel;
            });
        }

        public override void StepEnter()
        {
            base.StepEnter();
            // The nested callbacks keep the order: the mom leaves, then fetches towels, and only
            // after that are towels and cats enabled and the tutorial registered.
            _mom.GoOut(()=>
            {
                _mom.GetTowels(() =>
                {
                    _towels.ForEach(a => a.enabled = true);
                    _cats.ForEach(a => a.enabled = true);
                    // Once the voice line ends, the tutorial voice line is queued only if some cat
                    // is still wet.
                    _soundManager.PlayVoice("v_catsHealing_towels", string.Empty, ()=>
                    {
                        if (_cats.Any(a=>!a.IsDryed))
                        {
                            _voiceStepTutorial.SetTutorialLines(new List<string>{"v_t_catsHealing_towels"});
                        }                        
                    });
                    RegisterForTutorial();
                });            
            });
        }

        /// <summary>
        /// Runs whenever a cat receives a towel. When every cat reports dried, the tutorial voice
        /// is switched off and this item is removed from the tutorial controller.
        /// </summary>
        private void CatsGetTowel()
        {
            _cats.ForEach(a => Debug.Log(a.IsDryed));
            if (_cats.TrueForAll(a => a.IsDryed))
            {
                Debug.Log("Baka");
                _voiceStepTutorial.IsEnable = false;
                UnregisterFromTutorial();
            }
        }

        private void CatsDryed()
        {
            // Pre-decrement: the cat that brings the counter to zero sends the mom out, and the
            // step exits from her callback.
            if (--_catsLeft <= 0)
            {
                _mom.GoOut(StepExit);
            }
        }

        /// <summary>
        /// Takes the first towel not yet used, so an unused towel must remain for each click,
        /// because List.Find returns null when none is left.
        /// </summary>
        public void GetTowel(CatsHealingTowelsCat target)
        {
            _towels.Find(a => !a.Used).ToTarget(target);
        }

        /// <summary>
        /// Besides the base exit, towels and cats are disabled so they stop reacting.
        /// </summary>
        protected override void StepExit()
        {
            base.StepExit();
            _towels.ForEach(a=> a.enabled = false);
            _cats.ForEach(a=> a.enabled = false);
        }

        private void OnDisable()
        {
            _cats.ForEach(a => 
            {
                a.OnDryed -= CatsDryed;
                a.OnClick -= GetTowel;
                a.OnGetTowel -= CatsGetTowel;
            });
        }

        #endregion

        #region TUTORIAL

        public void RegisterForTutorial()
        {
            _tutorialController.RegisterItem(this);
        }

        public void UnregisterFromTutorial()
        {
            _tutorialController.UnregisterItem(this);
        }

        /// <summary>
        /// Destroys any earlier ghost, then copies the first unused towel through the container. If
        /// no towel is left, it returns without building a new copy.
        /// </summary>
        public void MakeTutorialGhost() {
            if (_ghost != null) {
                UnityEngine.Object.Destroy(_ghost.gameObject);
            }
            var towel = _towels.Find(a => !a.Used);
            if (towel == null) {
                return;
            }
            var towelTransform = towel.transform;
            _ghost = _diContainer.InstantiatePrefabForComponent<CatsHealingTowels>(towelTransform).transform;
            _ghost.rotation = towelTransform.rotation;
            _ghost.localScale = towelTransform.lossyScale;
            _ghostStartPos = towelTransform.position;

            // Removing the towel behaviour and the collider leaves a purely visual copy, and half
            // alpha marks it as a hint.
            Destroy(_ghost.GetComponent<CatsHealingTowels>());
            Destroy(_ghost.GetComponent<Collider>());
            _ghost.GetComponent<tk2dBaseSprite>().SetAlpha(0.5f);
        }

        /// <summary>
        /// Loops until hidden. The ghost is placed 20 units along negative Z from the towel's start
        /// position, then after a one-second delay moves over 1.5 seconds to 2 units above the
        /// first undried cat, and OnComplete starts the move again.
        /// </summary>
        public void ShowTutorial() {
            if (_ghost == null) {
                return;
            }
            _ghost.position = _ghostStartPos - Vector3.forward * 20;
            _ghost.DOMove(_cats.Find(a=>!a.IsDryed).transform.position + Vector3.up * 2, 1.5f)
                .SetDelay(1).SetEase(Ease.InOutCubic)
                .OnStart(() => {
                    if (!_ghost.gameObject.activeSelf) {
                        _ghost.gameObject.SetActive(true);
                    }
                })
                .OnComplete(ShowTutorial);
        }

        /// <summary>
        /// The looping tween is killed first, so OnComplete cannot show the ghost again after it is
        /// hidden.
        /// </summary>
        public void HideTutorial() {
            if (_ghost == null) {
                return;
            }
            if (DOTween.IsTweening(_ghost)) {
                DOTween.Kill(_ghost);
            }
            if (_ghost.gameObject.activeSelf) {
                _ghost.gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
