/*
 * Runs the bedtime step, where each cat is matched to a bed by id. On Init it subscribes to bed
 * events. On entry a voice line plays, beds and cats are enabled and the step registers for the
 * tutorial. Clicking a bed sends the matching cat to it, and each filled bed lowers a counter
 * until the step exits. The tutorial moves a ghost transform assigned in the scene from an awake
 * cat to that cat's bed.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingDiseaseStepCatsToSleep : DiseaseBaseStep, ITutorialItem
    {
        [SerializeField]
        private List<CatsHealingCatsToSleepBed> _beds;
        [SerializeField]
        private List<CatsHealingCatsToSleepCat> _cats;
        [Inject]
        private DiContainer _diContainer;
        [Inject]
        private TutorialController _tutorialController;
        [Inject]
        private SoundsChecker _soundManager;
        [Inject]
        private VoiceStepTutorialController _voiceStepTutorial;
        
        /// <summary>
        /// Help stays available while the component is enabled and the counter shows beds left to
        /// fill.
        /// </summary>
        public bool HelpAvailable => enabled && _catsLeft > 0;

        [SerializeField]
        private int _catsLeft = 3;

        [SerializeField]
        private Transform _ghost;

        private Vector3 _ghostStartPos;

        private int _idCat;

        public override void Init()
        {
            base.Init();
            _beds.ForEach(a =>
            {
                a.OnDone += BedFilled;
                a.OnClick += TakeDownCat;
            });
        }

        public override void StepEnter()
        {
            base.StepEnter();
            // When the intro voice ends, the tutorial voice line is queued only if some bed is
            // still empty.
            _soundManager.PlayVoice("v_catsHealing_beds", string.Empty, () =>
            {
                if (_beds.Any(a => !a.IsFilled))
                {
                    _voiceStepTutorial.SetTutorialLines(new List<string> {"v_t_catsHealing_beds"});
                }
            });
            _beds.ForEach(x => x.enabled = true);
            _cats.ForEach(x => x.enabled = true);
            RegisterForTutorial();
        }


        public void BedFilled()
        {
            // With the default of 3, the third filled bed brings the counter to 0 and exits the
            // step.
            if (--_catsLeft == 0)
            {
                StepExit();
            }
        }

        private void TakeDownCat(CatsHealingCatsToSleepBed bed)
        {
            // Sends the first cat whose IdCat the clicked bed accepts through Compare.
            _cats.Find(a => bed.Compare(a.IdCat)).ToTarget(bed);
        }

        /// <summary>
        /// Only the tutorial voice and the tutorial registration are switched off here. Beds and
        /// cats keep their enabled state.
        /// </summary>
        protected override void StepExit()
        {
            base.StepExit();
            _voiceStepTutorial.IsEnable = false;
            UnregisterFromTutorial();
        }

        private void OnDisable()
        {
            _beds.ForEach(a =>
            {
                a.OnDone -= BedFilled;
                a.OnClick -= TakeDownCat;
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

        /// <summary>
        /// Builds no copy and only records where the hint starts and which cat it is for. The start
        /// is the first awake cat's position, moved 20 units along negative Z and 2 units up.
        /// ShowTutorial subtracts another 20, so the ghost starts 40 units along negative Z from
        /// that cat.
        /// </summary>
        public void MakeTutorialGhost()
        {
            var catToSleep = _cats.Find(a => !a.IsSleep);
            _ghostStartPos = catToSleep.transform.position - Vector3.forward * 20 +Vector3.up * 2;
            _idCat = catToSleep.IdCat;
        }

        public void ShowTutorial()
        {
            _ghost.position = _ghostStartPos - Vector3.forward * 20;
            // Targets the bed whose IdCat equals the stored cat id, offset 20 along negative Z,
            // and repeats through OnComplete.
            _ghost.DOMove(_beds.Find(a=>a.IdCat == _idCat).transform.position - Vector3.forward * 20, 1.5f)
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
            // Kill the tween before hiding so the looping OnComplete cannot move the ghost again.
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
