using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// An item dragged by its tk2dUIItem: a press starts the drag (when DragEnabled), the item follows
/// CalculateNewPos while pressed, and the release drops it on _target when the item lies over that
/// target and the target takes its id; otherwise it goes back to _originPos. A press released
/// without moving is a click.
/// </summary>
public abstract class DragAndClickAndUpdateItem<TId, TTarget> : MonoBehaviour
    where TTarget : AbstractDragAndDropTarget<TId>
{
    private const float CLICK_MAX_SHIFT = 10f;
    private const float RETURN_TIME = 0.3f;

    public tk2dUIItem uiItem;

    protected Vector3 offset;
    protected Vector3 _originPos;

    private Collider _collider;
    private Vector2 _pressPos;
    private bool _moved;
    private Tween _returnTween;

    public bool DragEnabled { get; set; } = true;

    public bool DragInProgress { get; private set; }

    public Collider Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    protected virtual TId _id
    {
        get { return default(TId); }
    }

    /// <summary>
    /// By default the nearest target under the item.
    /// </summary>
    protected virtual TTarget _target
    {
        get { return TargetsUnderItem().FirstOrDefault(); }
    }

    private static Camera DragCamera
    {
        get
        {
            var cam = Camera.main;
            return cam != null ? cam : FindObjectOfType<tk2dCamera>().ScreenCamera;
        }
    }

    private void Start()
    {
        _originPos = transform.localPosition;
    }

    protected virtual void OnEnable()
    {
        if (uiItem == null)
        {
            uiItem = GetComponent<tk2dUIItem>();
        }
        uiItem.OnDown += Down;
        uiItem.OnRelease += Release;
    }

    protected virtual void OnDisable()
    {
        uiItem.OnDown -= Down;
        uiItem.OnRelease -= Release;
        DragInProgress = false;
    }

    private void Update()
    {
        UpdateBtnPosition();
    }

    public void UpdateBtnPosition()
    {
        if (!DragInProgress)
        {
            return;
        }
        transform.position = CalculateNewPos();
        Moved();
    }

    /// <summary>
    /// The touch's screen point on the item's depth, through the camera, plus the grab offset.
    /// </summary>
    protected virtual Vector3 CalculateNewPos()
    {
        var cam = DragCamera;
        Vector2 t = uiItem.Touch.position;
        return cam.ScreenToWorldPoint(new Vector3(t.x, t.y, transform.position.z - cam.transform.position.z)) + offset;
    }

    private bool Moved()
    {
        return _moved |= (uiItem.Touch.position - _pressPos).sqrMagnitude > CLICK_MAX_SHIFT * CLICK_MAX_SHIFT;
    }

    // OnDown also comes when the pressing touch moves back over the item: only a new press counts.
    private void Down()
    {
        if (DragInProgress)
        {
            return;
        }
        _pressPos = uiItem.Touch.position;
        _moved = false;
        if (!DragEnabled)
        {
            return;
        }
        if (_returnTween != null)
        {
            _returnTween.Kill();
        }
        DragInProgress = true;
        offset = Vector3.zero;
        offset = transform.position - CalculateNewPos();
        OnStartDrag();
    }

    private void Release()
    {
        var dragged = DragInProgress;
        UpdateBtnPosition();
        DragInProgress = false;
        if (!Moved())
        {
            OnClick();
            return;
        }
        if (!dragged)
        {
            return;
        }
        var target = _target;
        if (target != null && target.Compare(_id) && TargetsUnderItem().Contains(target))
        {
            OnTargetPlace(target);
        }
        else
        {
            OnTargetPlaceFailed();
        }
    }

    /// <summary>
    /// Targets whose collider the camera ray through the item's position hits, nearest first.
    /// </summary>
    private IEnumerable<TTarget> TargetsUnderItem()
    {
        var cam = DragCamera;
        return Physics.RaycastAll(cam.ScreenPointToRay(cam.WorldToScreenPoint(transform.position)))
            .Where(hit => !hit.transform.IsChildOf(transform))
            .Select(hit => hit.collider.GetComponentInParent<TTarget>())
            .Where(target => target != null);
    }

    protected virtual void OnStartDrag()
    {
    }

    protected virtual void OnTargetPlace(TTarget target)
    {
    }

    protected virtual void OnTargetPlaceFailed()
    {
        GoToOriginPos();
    }

    protected virtual void GoToOriginPos()
    {
        _returnTween = transform.DOLocalMove(_originPos, RETURN_TIME).SetEase(Ease.OutCubic).OnComplete(GoToOriginPosEnd);
    }

    protected virtual void GoToOriginPosEnd()
    {
    }

    protected virtual void OnClick()
    {
    }
}
