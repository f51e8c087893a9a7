using UnityEngine;

namespace Games.GoToPatientRunner
{
    /// <summary>
    /// Runner character holding a delay value and its animation controller. It can mirror itself to
    /// face the other way, and it passes obstacle enter and exit events to the animation controller
    /// by obstacle type.
    /// </summary>
    public class GoToPatientRunnerCharacter : MonoBehaviour
    {
        #region .:Template-Fields:.
        [SerializeField]
        private float _delay;
        [SerializeField]
        private GoToPatientRunnerObstacleDetector _obstacleDetector;
        [SerializeField]
        private RunnerCharacterAnimationController _characterAnimationController;
        [SerializeField]
        private Transform _root;
        #endregion

        #region .:Properties:.
        public float Delay
        {
            get
            {
                return _delay;
            }
        }
        public RunnerCharacterAnimationController CharacterAnimationController
        {
            get
            {
                return _characterAnimationController;
            }
        }
        #endregion

        #region .:Methods:.
        public void Reverce()
        {
            // Negating the local position mirrors the detector through the character's origin, for
            // example (2,1,0) becomes (-2,-1,0). Together with the flipped x scale, calling
            // Reverce twice restores both.
            _obstacleDetector.transform.localPosition = -_obstacleDetector.transform.localPosition;
            _root.localScale = new Vector3(-_root.localScale.x, _root.localScale.y, _root.localScale.z);
        }
        public void EnterObstacle(GoToPatientRunnerObstacleType obstacleType)
        {
            // Start and finish are keyed by the same obstacle type, so each enter should be
            // matched by an exit with that type.
            _characterAnimationController.StartAnimation(obstacleType);
        }
        public void ExitObstacle(GoToPatientRunnerObstacleType obstacleType)
        {
            _characterAnimationController.FinishAnimation(obstacleType);
        }
        #endregion
    }
}
