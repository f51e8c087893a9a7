/*
 * Tweens a tk2dCamera's position and zoom, keeping at most one move tween and one zoom tween
 * alive; a new one kills a running one of the same kind. Restore returns both to the position and
 * zoom recorded in Start.
 */
using DG.Tweening;
using UnityEngine;

public class MainCameraController : MonoBehaviour
{
    [SerializeField]
    private tk2dCamera _camera;

    private Vector3 _originPos;

    private float _originZoom;

    private Tweener _moveTweener;

    private Tweener _zoomTweener;

    public Tweener Move(Transform target, float time = 0.5f)
    {
        return Move(target.position, time);
    }

    public Tweener Move(Vector3 targetPos, float time = 0.5f)
    {
        KillMoveTweener();
        // Keeps the camera's own depth, so only x and y change.
        targetPos.z = _camera.transform.position.z;
        _moveTweener = _camera.transform.DOMove(targetPos, time).SetEase(Ease.InOutCubic).OnComplete(() =>
       {
           _moveTweener = null;
       });

        return _moveTweener;
    }

    public Tweener Zoom(float zoomFucktor, float time = 0.5f)
    {
        KillZoomTweener();

        // Tweens ZoomFactor through a getter and a setter, for example from 1 to 2 over 0.5 s with
        // in-out easing.
        _zoomTweener = DOTween.To(() => _camera.ZoomFactor, (float newValue) =>
       {
           _camera.ZoomFactor = newValue;
       }, zoomFucktor, time).SetEase(Ease.InOutCubic).OnComplete(() =>
       {
           _zoomTweener = null;
       });

        return  _zoomTweener;
    }

    public Tweener RestoreZoom()
    {
        KillZoomTweener();
        return Zoom(_originZoom);
    }

    public Tweener RestorePosition()
    {
        KillMoveTweener();
        return Move(_originPos);
    }

    public void Restore()
    {
        RestoreZoom();
        RestorePosition();
    }

    void KillZoomTweener()
    {
        // A finished tween has already cleared its field in OnComplete, so only one that is still
        // playing needs killing.
        if (_zoomTweener != null && _zoomTweener.IsPlaying())
        {
            _zoomTweener.Kill();
            _zoomTweener = null;
        }
    }

    void KillMoveTweener()
    {
        if (_moveTweener != null && _moveTweener.IsPlaying())
        {
            _moveTweener.Kill();
            _moveTweener = null;
        }
    }

    private void RememberCameraParams()
    {
        // Runs from Start, so a Restore before Start would use a zero position and zero zoom.
        _originPos = _camera.transform.position;
        _originZoom = _camera.ZoomFactor;
    }

    private void Start()
    {
        RememberCameraParams();
    }
}
