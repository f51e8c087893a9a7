// Stand-in for 2D Toolkit's tk2dCamera: drives the orthographic Camera on its object; zooming in shrinks its view.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    [SerializeField] private float _zoomFactor = 1f;

    public Camera ScreenCamera
    {
        get
        {
            var cam = GetComponent<Camera>();
            if (cam == null)
                cam = gameObject.AddComponent<Camera>();
            return cam;
        }
    }

    public float ZoomFactor
    {
        get => _zoomFactor;
        set
        {
            var cam = ScreenCamera;
            cam.orthographicSize *= _zoomFactor / value;
            _zoomFactor = value;
        }
    }

    // The world rect the camera sees now.
    public Rect ScreenExtents
    {
        get
        {
            var cam = ScreenCamera;
            float h = cam.orthographicSize, w = h * cam.aspect;
            Vector3 p = transform.position;
            return new Rect(p.x - w, p.y - h, 2 * w, 2 * h);
        }
    }
}
