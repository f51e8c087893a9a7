/*
 * Walks a character between an off-room point and spots in the room while it carries one of three
 * props. Each Get method shows only its own prop, and GoIn then resets local scale to +1 and
 * tweens the character at 6 units per second with the move animator bool set. GoOut mirrors the
 * character with x scale -1 and walks it to _hideWp. Only when it arrives does GoOut hide all
 * three props and then call the optional callback.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class CatsHealingMomsController : MonoBehaviour
{
    [SerializeField] private Animator _animation;
    [SerializeField] private string _moveBool;
    [SerializeField] private Transform _hideWp;

    [Header("Hats in basket")] [SerializeField]
    private GameObject _basketwithHats;

    [Header("Drying")] [SerializeField] private GameObject _basketWithTowel;
    [SerializeField] private Transform _dryingPosition;

    [Header("Tea")] [SerializeField] private GameObject _tea;
    [SerializeField] private Transform _teaPosition;

    public void GoOut(Action callback = null)
    {
        transform.localScale = new Vector3(-1, 1, 1);
        _animation.SetBool(_moveBool, true);
        // SetSpeedBased makes 6 a speed rather than a duration, so a 12-unit walk takes 2 seconds.
        transform.DOMove(_hideWp.position, 6).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            _animation.SetBool(_moveBool, false);
            _basketwithHats.SetActive(false);
            _basketWithTowel.SetActive(false);
            _tea.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    private void GoIn(Transform pointInRoom, Action callback = null)
    {
        transform.localScale = new Vector3(1, 1, 1);
        _animation.SetBool(_moveBool, true);
        transform.DOMove(pointInRoom.position, 6).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            _animation.SetBool(_moveBool, false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void GetTowels(Action callback)
    {
        _tea.SetActive(false);
        _basketwithHats.SetActive(false);
        _basketWithTowel.SetActive(true);
        // Towels and the hat basket both use _dryingPosition, while tea uses its own point.
        GoIn(_dryingPosition, callback);
    }

    public void GetTea(Action callback)
    {
        _basketwithHats.SetActive(false);
        _basketWithTowel.SetActive(false);
        _tea.SetActive(true);
        GoIn(_teaPosition, callback);
    }

    public void GetBasket(Action callback)
    {
        _tea.SetActive(false);
        _basketwithHats.SetActive(true);
        _basketWithTowel.SetActive(false);
        GoIn(_dryingPosition, callback);
    }
}
