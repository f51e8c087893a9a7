/*
 * Exposes the inspector-set tooth sprite that FreezeGelInstrument tweens during healing.
 */
using UnityEngine;

public class FreezeGelTarget : DiseaseBaseInstrumentTarget
{
    [SerializeField]
    private tk2dSprite _freezedTooth;

    public tk2dSprite FreezedTooth
    {
        get { return _freezedTooth; }
    }
}
