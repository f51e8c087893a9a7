/*
 * A bush obstacle. StartAnimation sets the Animator's "Enter" flag and plays its particles, and
 * StopAnimation clears both. While a characters controller is known, Update sets the animator
 * speed to its speed coefficient, so the bush animation halts whenever the runners stop.
 */
using UnityEngine;

namespace Games.GoToPatientRunner
{
    public class GoToPatientRunnerObstacleBushController : GoToPatientRunnerObstacleController
    {
        [SerializeField] private Animator _animator;

        [SerializeField] private ParticleSystem _particles;

        [SerializeField] private GoToPatientRunnerCharactersController _charactersController;

        public override void StartAnimation(GoToPatientRunnerCharactersController charactersController)
        {
            _charactersController = charactersController;
            _animator.SetBool("Enter", true);
            _particles.Play();
        }

        public override void StopAnimation()
        {
            _animator.SetBool("Enter", false);
            _particles.Stop();
        }

        private void Update()
        {
            if (_charactersController == null)
            {
                return;
            }

            _animator.speed = _charactersController.CurrentSpeedCoef;
        }
    }
}
