using UnityEngine;

/// <summary>
/// A place a DragAndClickAndUpdateItem can be dropped on; found through its collider.
/// </summary>
public abstract class AbstractDragAndDropTarget<TId> : MonoBehaviour
{
    public abstract bool Compare(TId id);
}
