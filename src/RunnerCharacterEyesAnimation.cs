/*
 * Makes the runner character blink at random intervals by scaling an open-eye transform and
 * swapping to a closed-eye sprite. One coroutine at a time waits, then starts a tween. From open,
 * it squashes the eyes to 0.4 height, shows the closed sprite and schedules the next step after
 * 0.1 s. From closed, it reopens to full height and schedules the next blink at a random delay
 * between the interval's x and y.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class RunnerCharacterEyesAnimation : MonoBehaviour
{
    [SerializeField] private Transform _spriteOpenening;

    [SerializeField] private SpriteRenderer _closedEyes;

    [SerializeField] private Sprite _spriteCloseNormal;
    [SerializeField] private Vector2 _eyesClosingInterval;

    private RunnerEyesState _runnerEyesState;

    private Tween animation;

    private Coroutine _timerCoroutine; 
    private void Start()
    {
        _timerCoroutine = StartCoroutine(ChangeState(Random.Range(_eyesClosingInterval.x, _eyesClosingInterval.y)));
    }

    private IEnumerator ChangeState(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        if (animation != null)
            animation.Kill();
        
        StopCoroutine(_timerCoroutine);
        
        // The closed sprite is reassigned on every step, before either branch runs.
        _closedEyes.sprite = _spriteCloseNormal;
        if (_runnerEyesState == RunnerEyesState.isClose)
        {
            _closedEyes.gameObject.SetActive(false);
            _spriteOpenening.gameObject.SetActive(true);
            _runnerEyesState = RunnerEyesState.isOpening;
            animation = _spriteOpenening.DOScaleY(1, 0.05f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _runnerEyesState = RunnerEyesState.isOpen;
                _timerCoroutine = StartCoroutine(ChangeState(Random.Range(_eyesClosingInterval.x, _eyesClosingInterval.y)));
            });
        }
        else
        {
            _runnerEyesState = RunnerEyesState.isClosing;
            // The duration scales with the height still to lose. From scale 1 it is (1 - 0.4) *
            // 0.05 = 0.03 s.
            animation = _spriteOpenening.DOScaleY(.4f, (_spriteOpenening.localScale.y - .4f) * .05f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _runnerEyesState = RunnerEyesState.isClose;
                _closedEyes.gameObject.SetActive(true);
                _spriteOpenening.gameObject.SetActive(false);
                _timerCoroutine = StartCoroutine(ChangeState(.1f));
            });
        }
    }
}
