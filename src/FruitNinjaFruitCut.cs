/*
 * One way to slice a fruit. Cut plays the slice effect at this cut's angle and launches every
 * piece with the fruit's velocity, and Restore resets the pieces. The fruit picks among its cuts
 * by CutAngle.
 */
using Games.FruitNinja;
using System.Collections.Generic;
using UnityEngine;

public class FruitNinjaFruitCut : MonoBehaviour
{
    #region .:Fields(Inspector):.
    [SerializeField]
    private float _cutAngle;
    [SerializeField]
    private List<FruitNinjaFruitCutOptions> _cutOptions;
    [SerializeField]
    private FruitNinjaBaseFruitEffect _effectLaucher;
    #endregion

    #region .:Properties:.
    public float CutAngle
    {
        get { return _cutAngle; }
    }
    #endregion

    #region .:Methods:.
    public void Cut(Vector3 originVelocity)
    {
        _effectLaucher.PlayEffect(_cutAngle);
        _cutOptions.ForEach(obj => obj.Lauch(originVelocity));
    }
    public void Restore()
    {
        _cutOptions.ForEach(obj => obj.Restore());
    }
    #endregion
}
