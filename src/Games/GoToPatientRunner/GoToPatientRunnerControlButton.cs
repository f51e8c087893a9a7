/*
 * Sends each press to the characters controller's Tap. It shows a floating hint once the speed
 * coefficient has stayed at zero for two seconds, and hides the hint as soon as the coefficient
 * becomes positive.
 */
using UnityEngine;

namespace Games.GoToPatientRunner
{
    public class GoToPatientRunnerControlButton : AbstractButton
    {
        [SerializeField] private GoToPatientRunnerCharactersController _charactersController;

        [SerializeField] private FloatingAnimation _helpObj;

        private const float IDLE_TIME_TO_SHOW_HELP = 2f;
        /// <summary>
        /// Starts at the threshold, so the hint appears on the first idle frame rather than two
        /// seconds later.
        /// </summary>
        private float _currentIdleTime = IDLE_TIME_TO_SHOW_HELP;

        void Start()
        {
            // Plays the floating animation at three times normal speed.
            _helpObj.Floating.timeScale = 3;
            if (_helpObj.gameObject.activeSelf)
            {
                _helpObj.gameObject.SetActive(false);
            }
        }

        protected override void ButtonPressed()
        {
            _charactersController.Tap();
        }

        public void ReverceHelp()
        {
            // Mirrors the hint across world x = 0. It is called for the rewind run, where the
            // group runs leftward.
            var newPos = _helpObj.transform.position;
            newPos.x = -newPos.x;
            _helpObj.transform.position = newPos;
        }

        private void Update()
        {
            if (_charactersController.CurrentSpeedCoef > 0)
            {
                _currentIdleTime = 0;
                if (_helpObj.gameObject.activeSelf)
                {
                    _helpObj.gameObject.SetActive(false);
                }
            }
            else
            {
                _currentIdleTime += Time.deltaTime;
                if (_currentIdleTime >= IDLE_TIME_TO_SHOW_HELP && !_helpObj.gameObject.activeSelf)
                {
                    _helpObj.gameObject.SetActive(true);
                }
            }
        }
    }
}
