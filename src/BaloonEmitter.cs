/*
 * Spawns balloons from a pool on a repeating coroutine, floats each one up between two anchor
 * transforms, and handles pops. StartBaloonsEmission builds the pool on first use, stores the pop
 * callback and starts the coroutine by its string name, so Interrupt must stop it by that same
 * name. Each balloon goes back to the pool when its rise tween completes. ClickOnBaloon kills that
 * tween with completion, which runs the same release, so a popped balloon is recycled the same
 * way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Zenject;

/// <summary>
/// Script process of spawn baloons, popping baloons and end animation
/// </summary>
public class BaloonEmitter : MonoBehaviour
{
    private const string _baloonPopSound = "s_ballon_smash";

    [Inject]
    private DiContainer _container;
    [Inject]
    private readonly SoundManager _soundManager;

    #region .:Fields:.
    [SerializeField]
    private Baloon _baloonSample;
    [SerializeField]
    private List<Color> _palette;
    [SerializeField]
    private List<ParticleSystem> _popEffectSamples;

    [SerializeField]
    private Transform _leftBottomAnchor;
    [SerializeField]
    private Transform _rightTopAnchor;

    private GenericPool<Baloon> _baloonsPool;

    private Action _onPop;

    private bool _popCompleted;

    private bool _isInitialized;
    #endregion

    #region .:Methods:.
    public void StartBaloonsEmission(Action onPop)
    {
        if (!_isInitialized)
        {
            Init();
        }
        _onPop = onPop;
        // Reset on every start, but nothing in this class reads it.
        _popCompleted = false;
        StartCoroutine("EmissionCoroutine");
    }
    public void Interrupt()
    {
        StopBaloonEmission();
    }
    private void StopBaloonEmission()
    {
        StopCoroutine("EmissionCoroutine");
    }
    private IEnumerator EmissionCoroutine()
    {
        while (true)
        {
            var newBaloon = _baloonsPool.GetObjectFromPool();
            // With SetSpeedBased below this is units per second, so each balloon rises at 5 to 10
            // units per second whatever the distance.
            var speed = UnityEngine.Random.Range(5f, 10);
            // The spawn x stays 3 units inside each anchor, y starts at the bottom anchor, and z
            // is random between the emitter's z and z + 5.
            var emitPoint = new Vector3(UnityEngine.Random.Range(_leftBottomAnchor.position.x + 3, _rightTopAnchor.position.x - 3), _leftBottomAnchor.position.y, UnityEngine.Random.Range(transform.position.z, transform.position.z + 5));
            newBaloon.Color = _palette.GetRandomItem();
            newBaloon.BaloonEmitter = this;
            newBaloon.transform.position = emitPoint;
            newBaloon.transform.DOMoveY(_rightTopAnchor.position.y, speed, false).OnComplete(() =>
            {
                _baloonsPool.ReleaseObject(newBaloon);
            }).SetEase(Ease.Linear).SetSpeedBased(true);

            // The next balloon follows after a random 0.2 to 0.4 seconds, until the coroutine is
            // stopped.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.4f));
        }
    }
    public void ClickOnBaloon(Baloon baloon)
    {
        // Only a balloon that is still rising counts, so a click on a balloon that was already
        // popped or released does nothing.
        if(DOTween.IsTweening(baloon.transform))
        {
            // The effect is chosen by the color's index in the palette, so _popEffectSamples must
            // be in the same order as _palette, and every balloon color must come from the
            // palette.
            var popEffect = Instantiate(_popEffectSamples[_palette.FindIndex(obj => obj == baloon.Color)]);
            popEffect.transform.position = baloon.transform.position;
            // Completing the tween runs its OnComplete, which returns the balloon to the pool.
            baloon.transform.DOKill(true);
            popEffect.Play();

            _soundManager.PlaySfx(_baloonPopSound);

            if (_onPop != null)
            {
                _onPop();
            }
        }
    }
    public void Init()
    {
        // The pool is built from the sample balloon, with the injected container and this
        // transform passed to GenericPool.
        _baloonsPool = new GenericPool<Baloon>(_container, _baloonSample.gameObject, 10, transform);
        _isInitialized = true;
    }
    #endregion
}
