/*
 * Drives a character's eye visuals with DOTween, squashing the open-eye transform along Y down to
 * a minimum and then swapping it for a closed-eye object. A looping coroutine blinks at random
 * intervals. Hurt and fast-blink requests stop that loop, run their own timed sequence, then
 * restart idle blinking. _eyesState tracks the phase so OpenEyes and CloseEyes can resume from a
 * partial scale. _animation and _currentCoroutine hold the active tween and coroutine, which each
 * new request cancels first.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterEyesController : MonoBehaviour
{
    
    [SerializeField]
    private Transform _openEyes;
    [SerializeField]
    private GameObject _currentClosedEyes;
    [SerializeField]
    private GameObject _baseClosedEyes;
    [SerializeField]
    private GameObject _hurtClosedEyes;
    [SerializeField]
    private float _openedEyesScaleMinimum;
    [SerializeField]
    private Vector2 _blinkingRange;

    /// <summary>
    /// Phase of the open-eye tween. OpenEyes and CloseEyes branch on it to choose a full-length or
    /// proportionally shortened animation.
    /// </summary>
    private CharacterEyesState _eyesState;
    private Tween _animation;
    private bool _isBlinkingEnable = true;
    private Coroutine _currentCoroutine;

    private void Start()
    {
        StartBlinking();
    }

    public void StartBlinking()
    {
        _isBlinkingEnable = true;
        _baseClosedEyes.SetActive(true);
        _hurtClosedEyes.SetActive(false);
        // Stored so OpenEyes and CloseEyes can stop this loop before starting their own tween.
        _currentCoroutine = StartCoroutine(Blinking());
    }

    public void StopBlinking()
    {
        _isBlinkingEnable = false;
        OpenEyes();
    }

    public void HoldHurt(float duration)
    {  
        _baseClosedEyes.SetActive(false);
        _hurtClosedEyes.SetActive(true);
        CloseEyes();
        // After the hurt duration the eyes reopen, and only once they are fully open does the idle
        // loop restart with the base closed eyes.
        _currentCoroutine = StartCoroutine(TimerCorountine(duration, () => OpenEyes(StartBlinking)));
    }

    public void StartFastBlinking(int count)
    {
        // Fast blinking begins only after the eyes are fully open, so every quick blink starts
        // from scale 1.
        OpenEyes(() => 
        {
            _currentCoroutine = StartCoroutine(HardBlinking(count));
        });
    }

    private IEnumerator HardBlinking(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Blink(0.05f);
            // A 0.05 s blink spans about 0.15 s (close 0.05, delay 0.05, open 0.05), leaving a
            // short open gap before the next one.
            yield return new WaitForSeconds(0.21f);
        }

        StartBlinking();
    }

    private IEnumerator Blinking()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(_blinkingRange.x, _blinkingRange.y));
            Blink();
            // Lets the default 0.1 s blink, which spans about 0.3 s, finish before the next random
            // wait begins.
            yield return new WaitForSeconds(0.4f);
        }
    }

    private void OpenEyes(Action callback = null)
    {
        StopCoroutine(_currentCoroutine);

        // Kills any running tween so two scale animations never drive the transform at once.
        _animation.Kill();
        // Already open: no tween is created and the callback runs immediately.
        if (_eyesState == CharacterEyesState.Opened)
        {
            callback?.Invoke();
            return;
        }  

        if (_eyesState == CharacterEyesState.Closed)
        {
            _animation = _openEyes.DOScaleY(1f, 0.1f)
            .OnStart(() =>
            {
                _eyesState = CharacterEyesState.Opening;
                _openEyes.gameObject.SetActive(true);
                _currentClosedEyes.SetActive(false);
            })
            .OnComplete(() =>
            {
                _eyesState = CharacterEyesState.Opened;
                callback?.Invoke();
            });
        }
        else
        {
            // Partly open or mid-blink: the duration is scaled to the remaining distance so the
            // speed matches a full 0.1 s sweep, e.g. minimum 0.2 and scale 0.6 give (1 - 0.6) *
            // 0.1 / 0.8 = 0.05 s.
            _animation = _openEyes.DOScaleY(1f, (1 - _openEyes.localScale.y) * 0.1f / (1 - _openedEyesScaleMinimum))
            .OnStart(() => _eyesState = CharacterEyesState.Opening)
            .OnComplete(() =>
            {
                _eyesState = CharacterEyesState.Opened;
                callback?.Invoke();
            });
        }
    }

    private void CloseEyes()
    {
        StopCoroutine(_currentCoroutine);

        _animation.Kill();
        if (_eyesState == CharacterEyesState.Closed)
            return;

        if (_eyesState == CharacterEyesState.Opened)
        {
            _animation = _openEyes.DOScaleY(_openedEyesScaleMinimum, 0.1f)
            .OnStart(() => _eyesState = CharacterEyesState.Closing)
            .OnComplete(() =>
            {
                _eyesState = CharacterEyesState.Closed;
                _openEyes.gameObject.SetActive(false);
                _currentClosedEyes.SetActive(true);
            });
        }
        else
        {
            // Same proportional timing in reverse, e.g. minimum 0.2 and scale 0.6 give (0.6 - 0.2)
            // / (0.8 / 0.1) = 0.05 s.
            _animation = _openEyes.DOScaleY(_openedEyesScaleMinimum, (_openEyes.localScale.y - _openedEyesScaleMinimum) / ((1 - _openedEyesScaleMinimum) / 0.1f))
            .OnStart(() => _eyesState = CharacterEyesState.Closing)
            .OnComplete(() =>
            {
                _eyesState = CharacterEyesState.Closed;
                _openEyes.gameObject.SetActive(false);
                _currentClosedEyes.SetActive(true);
            });
        }          
        
    }

    private void Blink(float time = 0.1f)
    {
        // Set directly because this closing tween has no OnStart.
        _eyesState = CharacterEyesState.Closing;
        _animation = _openEyes.DOScaleY(_openedEyesScaleMinimum, time).OnComplete(() =>
        {
            _eyesState = CharacterEyesState.Closed;
            _currentClosedEyes.SetActive(true);
            _openEyes.gameObject.SetActive(false);
            // The reopen is delayed by the same length, holding the eyes closed for time seconds
            // before opening.
            _animation = _openEyes.DOScaleY(1f, time).SetDelay(time).OnStart(() => 
            {
                _eyesState = CharacterEyesState.Opening;
                _openEyes.gameObject.SetActive(true);
                _currentClosedEyes.SetActive(false);
            }).OnComplete(() =>
            {
                _eyesState = CharacterEyesState.Opened;
            });
        });
    }

    private IEnumerator TimerCorountine(float duration, Action callback)
    {
        yield return new WaitForSeconds(duration);
        callback?.Invoke();
    }

    private void Update()
    {
        // H holds the hurt eyes for 3 s, and G triggers five fast blinks.
        if (Input.GetKeyDown(KeyCode.H))
            HoldHurt(3.0f);

        if (Input.GetKeyDown(KeyCode.G))
            StartFastBlinking(5);
    }
}
