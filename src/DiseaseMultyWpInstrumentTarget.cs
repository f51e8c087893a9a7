/*
 * An instrument target that also exposes a serialized list of extra transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiseaseMultyWpInstrumentTarget : DiseaseBaseInstrumentTarget
{
    [SerializeField]
    private List<Transform> _spraingPoints;

    public List<Transform> SpraingPoints
    {
        get { return _spraingPoints; }
    }
}
