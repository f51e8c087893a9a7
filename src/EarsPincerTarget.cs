/*
 * Holds the inspector-set waypoints and cotton that EarsPincerInstruments reads. Wps needs at
 * least two entries: the pick-up point first, the drop point second.
 */
using System.Collections.Generic;
using UnityEngine;

public class EarsPincerTarget : DiseaseBaseInstrumentTarget
{
    [SerializeField]
    private List<Transform> _wps;
    [SerializeField]
    private Transform _cotton;

    public List<Transform> Wps
    {
        get { return _wps; }
    }

    public Transform Cotton
    {
        get { return _cotton; }
    }
}
