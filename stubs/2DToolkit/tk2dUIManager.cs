// Stand-in for 2D Toolkit's tk2dUIManager: routes Input touches (or the mouse when there are none) to the tk2dUIItem
// nearest under them, raycasting from every enabled camera: Began presses, Moved/Stationary update, Ended releases.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    private const int MouseId = -1;
    private static tk2dUIManager _instance;

    private readonly Dictionary<int, tk2dUIItem> _pressed = new Dictionary<int, tk2dUIItem>();
    private bool _inputEnabled = true;
    private Vector2 _lastMouse;

    // The scene's manager, or a new one kept across scenes.
    public static tk2dUIManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<tk2dUIManager>();
            if (_instance == null)
            {
                var go = new GameObject("tk2dUIManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<tk2dUIManager>();
            }
            return _instance;
        }
    }

    // Turning input off cancels the presses in progress (no click).
    public bool InputEnabled
    {
        get => _inputEnabled;
        set
        {
            if (!value)
                Cancel();
            _inputEnabled = value;
        }
    }

    private void OnDisable() => Cancel();

    private void Cancel()
    {
        var items = _pressed.Values.Where(i => i != null).ToList();
        _pressed.Clear();
        foreach (var item in items)
        {
            item.SetOver(false);
            item.Release();
        }
    }

    private void Update()
    {
        if (Instance != this)
            return;
        if (Input.touchCount > 0)
        {
            foreach (var t in Input.touches)
                Route(new tk2dUITouch(t.phase, t.fingerId, t.position, t.deltaPosition, Time.deltaTime));
            return;
        }
        Vector2 pos = Input.mousePosition;
        TouchPhase phase;
        if (Input.GetMouseButtonDown(0))
            phase = TouchPhase.Began;
        else if (Input.GetMouseButtonUp(0))
            phase = TouchPhase.Ended;
        else if (Input.GetMouseButton(0))
            phase = pos == _lastMouse ? TouchPhase.Stationary : TouchPhase.Moved;
        else
            return;
        Route(new tk2dUITouch(phase, MouseId, pos, phase == TouchPhase.Began ? Vector2.zero : pos - _lastMouse, Time.deltaTime));
        _lastMouse = pos;
    }

    private void Route(tk2dUITouch touch)
    {
        if (!_inputEnabled)
            return;
        var hit = ItemAt(touch.position);
        _pressed.TryGetValue(touch.fingerId, out var item);
        if (touch.phase == TouchPhase.Began)
        {
            _pressed.Remove(touch.fingerId);
            if (item != null)
            {
                item.SetOver(false);
                item.Release();
            }
            if (hit != null && hit.Press(touch))
                _pressed[touch.fingerId] = hit;
            return;
        }
        if (item == null || !item.IsPressed)
        {
            _pressed.Remove(touch.fingerId);
            return;
        }
        item.UpdateTouch(touch);
        item.SetOver(hit == item && touch.phase != TouchPhase.Canceled);
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            _pressed.Remove(touch.fingerId);
            item.Release();
        }
    }

    // The nearest enabled item whose collider is under the screen point.
    private static tk2dUIItem ItemAt(Vector2 screenPos)
    {
        // Every active camera is raycast here with no layer mask; 2D Toolkit's own manager
        // raycasts only through cameras that carry a tk2dUICamera, using their masks.
        return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled)
            .SelectMany(c => Physics.RaycastAll(c.ScreenPointToRay(screenPos), c.farClipPlane))
            .OrderBy(h => h.distance)
            .Select(h => h.collider.GetComponent<tk2dUIItem>())
            .FirstOrDefault(i => i != null && i.isActiveAndEnabled);
    }
}
