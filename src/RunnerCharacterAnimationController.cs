/*
 * Drives the runner character's Animator, sound effects and splash particles when it meets
 * obstacles. StartAnimation fires the shared isObstacle trigger plus a trigger or bool for the
 * obstacle type. FinishAnimation clears the Bush and Plash bools and hides the particles, so the
 * two are called as a pair with the same obstacle type. The remaining methods set the Animator's
 * playback speed and its Moving parameter.
 */
using System.Collections.Generic;
using Games.GoToPatientRunner;
using UnityEngine;
using Zenject;

public class RunnerCharacterAnimationController : MonoBehaviour
{
    [Inject] private readonly SoundManager _soundManager;
    
    [SerializeField] private Animator _animator;
    [SerializeField] private List<GameObject> _particlesPlash;

    public void StartAnimation(GoToPatientRunnerObstacleType obstacleType)
    {
        _animator.SetTrigger("isObstacle");
        switch (obstacleType)
        {
            // Stump, Stone and Mole share one jump response. Jump is a trigger, so FinishAnimation
            // has nothing to reset for these types.
            case GoToPatientRunnerObstacleType.Stump:
            case GoToPatientRunnerObstacleType.Stone:
            case GoToPatientRunnerObstacleType.Mole:
                _animator.SetTrigger("Jump");
                _soundManager.PlaySfx("r_jump");
                break;
            case GoToPatientRunnerObstacleType.Bush:
                _animator.SetBool("Bush", true);
                _soundManager.PlaySfx("r_bush");
                break;
            case GoToPatientRunnerObstacleType.Plash:
                _animator.SetBool("Plash", true);
                _soundManager.PlaySfx("r_splash");
                _particlesPlash.ForEach(a => a.SetActive(true));
                break;
        }
        
    }
    
    public void FinishAnimation(GoToPatientRunnerObstacleType obstacleType)
    {
        _particlesPlash.ForEach(a => a.SetActive(false));
        switch (obstacleType)
        {
            case GoToPatientRunnerObstacleType.Bush:
                _animator.SetBool("Bush", false);
                break;
            case GoToPatientRunnerObstacleType.Plash:
                _animator.SetBool("Plash", false);
                break;
        }
    }
    
    public void UpdateAnimatorSpeed(float newSpeed)
    {
        _animator.speed = newSpeed;
    }

    public void UpdateSpeedMoving(float newSpeed)
    {
        _animator.SetFloat("Moving", newSpeed);
    }
}
