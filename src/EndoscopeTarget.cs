/*
 * Supplies the ear points EndoscopeInstrument visits: the first ear at index 0, the second at
 * index 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndoscopeTarget : DiseaseBaseInstrumentTarget
{

    [SerializeField]
    private List<Transform> _earsWp;

    public List<Transform> EarsWp
    {
        get { return _earsWp; }
    }
}
