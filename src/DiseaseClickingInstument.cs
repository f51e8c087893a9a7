/*
 * An instrument healed by tapping a click zone a set number of times. When healing starts the zone
 * is shown and the drag collider is locked. Each tap counts on release or on click, depending on
 * _releaseRunning. The tap that reaches _clicks hides the zone, turns the collider back on and
 * calls EndHealing.
 */
using UnityEngine;
using static GameEnumerator;

public class DiseaseClickingInstument : DiseaseBaseInstrument
{
    [SerializeField]
    private tk2dUIItem _clickingZone;

    [SerializeField]
    private int _clicks = 3;
    private int _currentClicks;

    [SerializeField]
    private bool _releaseRunning;

    private bool _clickingEnable;
    public bool ClickingEnable
    {
        get { return _clickingEnable; }
        set { _clickingEnable = value; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _clickingZone.OnDown += ClickingZoneDown;

        if (_releaseRunning)
        {
            _clickingZone.OnUp += ClickingZoneClick;
        }
        else
        {
            _clickingZone.OnClick += ClickingZoneClick;
        }
    }

    /// <summary>
    /// Empty hook that subclasses can use to react to press-down.
    /// </summary>
    protected virtual void ClickingZoneDown()
    {
        
    }

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        base.StartHealing(target);

        // Each healing counts its taps from zero.
        _currentClicks = 0;
        Collider.enabled = false;

        _clickingZone.gameObject.SetActive(true);
    }

    protected virtual void ClickingZoneClick()
    {
        ClickCalc();
    }

    protected void ClickCalc()
    {
        // Counts before comparing: with _clicks at 3, taps one and two set ClickingEnable and tap
        // three ends healing.
        if (++_currentClicks == _clicks)
        {
            ClicksFilled();
        }
        else
        {
            ClickingEnable = true;
        }
    }

    protected virtual void ClicksFilled()
    {
        _clickingZone.gameObject.SetActive(false);
        Collider.enabled = true;

        EndHealing();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _clickingZone.OnDown -= ClickingZoneDown;

        // This must match the choice made in OnEnable, so _releaseRunning has to keep the same
        // value while the component is enabled.
        if (_releaseRunning)
        {
            _clickingZone.OnUp -= ClickingZoneClick;
        }
        else
        {
            _clickingZone.OnClick -= ClickingZoneClick;
        }
    }
}
