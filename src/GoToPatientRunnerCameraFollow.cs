/*
 * Moves the main camera along x for the runner, either locked to a target or scrolling on its own
 * at a fixed speed. One of the two Init overloads must run before LateUpdate does anything. Each
 * overload turns on its own mode and turns off the other, and CancelFollow stops both. In either
 * mode only x changes; the camera's y and z stay as they are.
 */
using Games.GoToPatientRunner;
using UnityEngine;

public class GoToPatientRunnerCameraFollow : MonoBehaviour
{
    #region .:Template-Fields:.
    private tk2dCamera _mainCamera;
    private Vector3 _offset;
    private Transform _followTarget;
    private bool _forward;
    private bool _inited;

    private bool _followByTarget;
    private bool _followBySpeed;
    private float _speed;
    #endregion

    #region .:Methods:.
    public void Init(tk2dCamera mainCamera, Transform followTarget, Vector3 offset, bool forward)
    {
        _offset = offset;
        _forward = forward;
        _mainCamera = mainCamera;
        _followTarget = followTarget;

        if (forward)
        {
            // Places the camera centre half a screen width from the target on the running side.
            // For example, a 20-wide screen adds 10 to the offset when running forward and
            // subtracts 10 when running backward.
            _offset.x += _mainCamera.ScreenExtents.size.x / 2;
        }
        else
        {
            _offset.x -= _mainCamera.ScreenExtents.size.x / 2;
        }
        _followByTarget = true;
        _followBySpeed = false;
        _inited = true;
    }
    /// <summary>
    /// Scrolls the camera by itself at the given speed. The offset is computed but not used in this
    /// mode.
    /// </summary>
    public void Init(tk2dCamera mainCamera, float speed, Vector3 offset, bool forward)
    {
        _offset = offset;
        _forward = forward;
        _mainCamera = mainCamera;
        _followTarget = null;
        _speed = speed;

        if (_forward)
        {
            _offset.x += _mainCamera.ScreenExtents.size.x / 2;
        }
        else
        {
            _offset.x -= _mainCamera.ScreenExtents.size.x / 2;
        }

        _followBySpeed = true;
        _followByTarget = false;
        _inited = true;
    }
    public void CancelFollow()
    {
        _followBySpeed = false;
        _followByTarget = false;
        _inited = false;
    }
    private void LateUpdate()
    {
        if (!_inited)
        {
            return;
        }

        // Running in LateUpdate means the camera uses the target's position after it has moved
        // this frame.
        if (_followByTarget)
        {
            // The target's x plus the offset sets the camera's x; y and z are put back to the
            // camera's own values.
            var cameraPos = _followTarget.position;
            cameraPos += _offset;
            cameraPos.y = _mainCamera.transform.position.y;
            cameraPos.z = _mainCamera.transform.position.z;
            _mainCamera.transform.position = cameraPos;
        }
        else if (_followBySpeed)
        {
            var newCameraPos = _mainCamera.transform.position;
            var dirrection = _forward ? 1 : -1;
            // Scroll distance scales with frame time. For example, speed 4 at 0.02 seconds per
            // frame moves 0.08 units, to the right when forward and to the left otherwise.
            newCameraPos += Vector3.right * dirrection * _speed * Time.deltaTime;
            _mainCamera.transform.position = newCameraPos;
        }
    }
    #endregion
}
