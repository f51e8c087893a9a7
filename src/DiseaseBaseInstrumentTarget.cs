/*
 * Drop target for healing instruments. It accepts only the instrument id set in the inspector and
 * provides the waypoint an instrument snaps to.
 */
using UnityEngine;
using static GameEnumerator;

public class DiseaseBaseInstrumentTarget : AbstractDragAndDropTarget<HealingInstrumentID>
{
    [SerializeField]
    private HealingInstrumentID _instrumentId;
    [SerializeField]
    private Transform _instrumentWp;
    [SerializeField]
    private Collider _collider;

    public HealingInstrumentID InstrumentId
    {
        get { return _instrumentId; }
    }

    public Transform InstrumentWp
    {
        get
        {
            return _instrumentWp;
        }
    }

    /// <summary>
    /// True only on an exact id match, and that includes None.
    /// </summary>
    public override bool Compare(HealingInstrumentID id)
    {
        if (_instrumentId == id)
        {
            return true;
        }

        return false;
    }

    public void DisableCollider()
    {
        _collider.enabled = false;
    }
}
