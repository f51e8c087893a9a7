/*
 * Runs the hat-removal step. On entry the voice and tutorial lines are set, and the mom fetches
 * the basket. Her callback then points every hat at the basket and enables it. Each hat the basket
 * reports stops the current tutorial voice line and lowers a counter, and at zero the step exits
 * and disables the tutorial voice.
 */
using System.Collections.Generic;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingDiseaseStepTakeOffHats : DiseaseBaseStep
    {
        [SerializeField]
        private List<CatsHealingHats> _hats;
        [SerializeField]
        private CatsHealingMomsController _mom;
        [SerializeField]
        private CatsHealingHatsBasket _basket;
        [Inject]
        private SoundsChecker _soundManager;
        [Inject]
        private VoiceStepTutorialController _voiceStepTutorial;

        /// <summary>
        /// With the default of 3, the third collected hat brings this to 0 and ends the step. Later
        /// reports never match zero again.
        /// </summary>
        [SerializeField]
        private int _hatsLeft = 3;

        private void OnEnable()
        {
            _basket.OnHatCollected += HatCollected;
        }

        public override void StepEnter()
        {
            base.StepEnter();
            _soundManager.PlayVoice("v_catsHealing_hats", string.Empty, null);
            _voiceStepTutorial.SetTutorialLines(new List<string> {"v_t_catsHealing_hats"});
            _mom.GetBasket(()=>
            {
                _hats.ForEach(a=>
                {
                    // Each hat receives the basket as its target in the same pass that enables it,
                    // once the mom has the basket.
                    a.SetTarget(_basket);
                    a.enabled = true;
                });
            });
        }

        private void HatCollected()
        {
            _voiceStepTutorial.StopVoiceLine();
            if (--_hatsLeft == 0)
            {
                StepExit();
            }
        }

        protected override void StepExit()
        {
            base.StepExit();
            _voiceStepTutorial.IsEnable = false;
        }

        private void OnDisable()
        {
            _basket.OnHatCollected -= HatCollected;
        }
    }
}
