/*
 * Makes a draggable cat that is placed on a bed either by a drop or directly through ToTarget. On
 * placement it stops the tutorial voice, locks dragging and its collider, and hands itself to the
 * bed via TakeDownCat. It then fades out and deactivates itself. A failed drop runs the base
 * handling, then plays one of two wrong-answer voice lines.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.CatsHealing
{
    public class CatsHealingCatsToSleepCat : DragAndClickAndUpdateItem<int, CatsHealingCatsToSleepBed>
    {
        [SerializeField] private CharactersAlphaController _char;
        [SerializeField] private int _idCat;
        [Inject] private SoundManager _soundManager;
        [Inject] private VoiceStepTutorialController _voiceStepTutorial;
        
        private bool _isSleep;

        public bool IsSleep
        {
            get { return _isSleep; }
        }

        public int IdCat
        {
            get { return _idCat; }
        }
        
        /// <summary>
        /// Supplies the base drag logic with the id that the bed's Compare checks.
        /// </summary>
        protected override int _id
        {
            get { return _idCat; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Collider.enabled = true;
        }

        protected override void OnTargetPlace(CatsHealingCatsToSleepBed target)
        {
            _voiceStepTutorial.StopVoiceLine();
            
            DragEnabled = false;
            Collider.enabled = false;
            target.TakeDownCat();
            _isSleep = true;
            // The object is deactivated only after the hide tween completes, so the fade stays
            // visible.
            _char.Hide().OnComplete(() =>
                gameObject.SetActive(false));
        }


        /// <summary>
        /// Runs the same placement as a successful drop without needing a drag.
        /// </summary>
        public void ToTarget(CatsHealingCatsToSleepBed target)
        {
            OnTargetPlace(target);
        }

        protected override void OnTargetPlaceFailed()
        {
            base.OnTargetPlaceFailed();
            _soundManager.PlayVoice(ListExtensions.GetRandomItem(new List<string>
            {
                "v_disease_wrong", "v_wrong1"
            }));
            
        }
    }

}
