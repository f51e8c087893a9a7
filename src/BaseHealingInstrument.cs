/*
 * Exposes the instrument id set in the Inspector, read-only at runtime.
 */
using UnityEngine;

public class BaseHealingInstrument : MonoBehaviour
{
    [SerializeField]
    private HealingInstrumentID _instrumentId;

    public HealingInstrumentID InstrumentId { get { return _instrumentId; } }
}
