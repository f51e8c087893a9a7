/*
 * Keeps the case's instruments and its collecting target in step with its slide state. A request
 * that arrives during a slide is stored in _onShow or _onHide and rerun when the tween completes,
 * so InitInstruments always hides the case before changing which instruments are active and then
 * shows it again. Each slot holds one action, so a later queued request replaces an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Instrument case that slides between two pivots. _isShowing and _isHiding mark tweens in
/// progress, and _isShown means it is fully shown.
/// </summary>
public class HealingCase : MonoBehaviour
{
    /// <summary>
    /// All DiseaseBaseInstrument children, found once. They start inactive, and InitInstruments
    /// turns on the requested ones.
    /// </summary>
    private List<DiseaseBaseInstrument> _healingInstruments;

    [SerializeField]
    private DiseaseBaseInstrumentTarget _collector;

    [SerializeField]
    private Transform _showPivot;

    [SerializeField]
    private Transform _hidePivot;

    private bool _isShowing;

    private bool _isHiding;

    private bool _isShown;

    private Action _onHide;

    private Action _onShow;

    public DiseaseBaseInstrumentTarget CollectingTarget { get { return _collector; } }

    private void Awake()
    {
        if (_healingInstruments.IsNullOrEmpty())
        {
            GetAllInstruments();
        }
    }

    private void GetAllInstruments()
    {
        _healingInstruments = GetComponentsInChildren<DiseaseBaseInstrument>().ToList();
        // Every instrument starts hidden until InitInstruments picks which ones to show.
        _healingInstruments.ForEach(a => a.gameObject.SetActive(false));
    }

    public DiseaseBaseInstrument GetRefInstrumentById(HealingInstrumentID instrumentId)
    {
        if (_healingInstruments.IsNullOrEmpty())
        {
            GetAllInstruments();
        }

        // Returns null when no child has that id.
        return _healingInstruments.Find(a => a.InstrumentId == instrumentId);
    }

    public void InitEmptyCase()
    {
        // When the case is fully shown, the collecting target can be turned on right away.
        if (_isShown)
        {
            ActivateCaseTarget();
            return;
        }

        if (_isShowing)
        {
            // During a slide-in, the call reruns when the slide ends and then takes the shown
            // branch.
            _onShow = InitEmptyCase;
            return;
        }

        if (_isHiding)
        {
            // During a slide-out, the case slides in again once the slide-out finishes and this
            // method then reruns. Setting _onShow right after Show still works because Show's
            // completion runs later.
            _onHide = delegate
            {
                Show();
                _onShow = InitEmptyCase;
            };
            return;
        }

        _onShow = InitEmptyCase;
        Show();
    }

    public void InitInstruments(List<HealingInstrumentID> instruments)
    {
        // The case must be hidden before the instruments change, so a rerun is queued for after
        // the slide-out and the slide-out is started.
        if (_isShowing || _isShown)
        {
            _onHide = delegate
            {
                InitInstruments(instruments);
            };

            Hide();
            return;
        }

        // When already hiding, the call is queued and applied once the case is hidden.
        if (_isHiding)
        {
            _onHide = delegate
            {
                InitInstruments(instruments);
            };
            return;
        }

        // For example, with [A, B] requested and C active, A and B are turned on and C off;
        // instruments already in the right state are left alone.
        _healingInstruments.ForEach(instrument =>
        {
            var active = instruments.Contains(instrument.InstrumentId);

            if (instrument.gameObject.activeSelf != active)
            {
                instrument.gameObject.SetActive(active);
            }
        });
        Show();
    }

    private void ActivateCaseTarget()
    {
        _collector.gameObject.SetActive(true);
    }

    private void DeactivateCaseTarget()
    {
        // The collector's children are turned off too, so they stay off when ActivateCaseTarget
        // turns only the collector back on.
        foreach (Transform t in _collector.transform)
        {
            t.gameObject.SetActive(false);
        }
        _collector.gameObject.SetActive(false);
    }

    public void Show()
    {
        if (_isShowing)
        {
            return;
        }

        // Marked at once, so a Hide or InitInstruments in the same frame sees the slide-in.
        _isShowing = true;

        // The tween is speed-based, so 10 is units per second, not a duration; the slide takes
        // longer the farther the pivot is.
        transform.DOMove(_showPivot.position, 10.0f).SetSpeedBased().SetEase(Ease.OutCubic).OnComplete(() =>
       {
           _isShowing = false;
           _isShown = true;

            if(_onShow != null)
           {
               _onShow();
               _onShow = null;
           }
       });
    }

    public void Hide(Action callback = null)
    {
        if (_isShowing)
        {
            // Stops the slide-in so it can't finish and mark the case shown after the hide has
            // started.
            transform.DOKill();
            _isShowing = false;
        }

        _isShown = false;
        _isHiding = true;

        transform.DOMove(_hidePivot.position, 10.0f).SetSpeedBased().SetEase(Ease.OutCubic).OnComplete(() =>
       {
           _isHiding = false;
           // The callback runs before the queued _onHide, and _onHide is cleared after it runs.
           DeactivateCaseTarget();

            if (callback != null)
           {
               callback();
           }

            if(_onHide != null)
           {
               _onHide();
               _onHide = null;
           }
       });
    }
}
