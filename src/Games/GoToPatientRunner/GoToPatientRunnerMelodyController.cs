/*
 * Controls the end-game melody so it follows the runners' motion. StartMelody loads the clip
 * paused, PlayMelody resumes it, and PauseMelody fades it out over 0.2 s before pausing it. Volume
 * follows the music sound group: 1 when that group is enabled and 0 otherwise, refreshed on each
 * group change while the component is enabled.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

namespace Games.GoToPatientRunner
{
    public class GoToPatientRunnerMelodyController : MonoBehaviour
    {
        [Inject]
        private SoundManager _soundManager;
        
        [SerializeField] private AudioSource _endGameMelody;

        private Tweener _silenceTweener;
        
        public void StartMelody()
        {
            UpdateEndGameMelodyVolume();
            // Play followed by Pause leaves the clip ready at its start, so a later UnPause begins
            // the melody from there.
            _endGameMelody.Play();
            _endGameMelody.Pause();
        }
        public void PlayMelody()
        {
            _endGameMelody.UnPause();
            // Resuming cancels a fade in progress so it cannot pull the volume back to zero.
            if (_silenceTweener != null && _silenceTweener.IsPlaying())
            {
                _silenceTweener.Kill();
                _silenceTweener = null;
            }

            UpdateEndGameMelodyVolume();
        }
        public void PauseMelody()
        {
            var curVolume = _endGameMelody.volume;
            // If the volume is already silent, the clip is paused at once without a fade.
            if (Math.Abs(curVolume) < Mathf.Epsilon)
            {
                _endGameMelody.Pause();
                return;
            }

            // A fade that is already running is left alone, so per-frame calls do not restart it.
            if (_silenceTweener != null && _silenceTweener.IsPlaying())
            {
                return;
            }

            _silenceTweener = DOTween.To(
                    () => curVolume,
                    newVolume => _endGameMelody.volume = newVolume,
                    0,
                    0.2f)
            .OnComplete(()=>
            {
                _endGameMelody.Pause();
                _silenceTweener = null;
            })
            .SetEase(Ease.Linear);
        }
        
        public void StopMelody()
        {
            _endGameMelody.Stop();
        }

        private void UpdateEndGameMelodyVolume()
        {
            _endGameMelody.volume = _soundManager.GetSoundGroupState(SoundGroup.Music) ? 1 : 0;
        }
        
        /// <summary>
        /// A change to any sound group triggers a refresh of the music volume.
        /// </summary>
        private void OnChangeSoundGroupState(SoundGroup group, bool result)
        {
            UpdateEndGameMelodyVolume();
        }
        private void OnEnable()
        {
            _soundManager.OnChangeSoundGroupState += OnChangeSoundGroupState;
        }
        private void OnDisable()
        {
            _soundManager.OnChangeSoundGroupState -= OnChangeSoundGroupState;
        }
    }
}
