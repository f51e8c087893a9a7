using UnityEngine;

/// <summary>
/// Button exposing a pivot for placing treasure; pressing it does nothing.
/// </summary>
public class TreasurePlace : AbstractButton
{
    [SerializeField] private Transform _treasurePivot;
    public Transform TreasurePivot { get { return _treasurePivot; } }

    protected override void ButtonAction()
    {
    }
}
