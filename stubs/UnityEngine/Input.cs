// Stand-in for Unity's UnityEngine.Input (engine not rebuilt): keys, mouse and touches that the host sets
// (Input.SetKeyDown/SetKeyUp/SetKey/SetMouse/SetTouches, stand-in only) for the next Engine.Step.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default)
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition;
        }
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool held)> _pendingKeys = new List<(KeyCode, bool)>();
        static Touch[] _touches = new Touch[0], _pendingTouches;
        static bool _mouseHeld, _mouseDown, _mouseUp, _pendingMouseHeld, _mouseSet;
        static Vector3 _pendingMouse;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && _mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && _mouseUp;

        // Host side (stand-in only): each applies at the next Engine.Step; held states persist until changed.
        public static void SetKeyDown(KeyCode key) => _pendingKeys.Add((key, true));
        public static void SetKeyUp(KeyCode key) => _pendingKeys.Add((key, false));
        public static void SetKey(KeyCode key, bool held) => _pendingKeys.Add((key, held));
        public static void SetMouse(Vector3 position, bool held) { _pendingMouse = position; _pendingMouseHeld = held; _mouseSet = true; }
        // The touches of the next frame only.
        public static void SetTouches(params Touch[] touches) => _pendingTouches = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            foreach (var (key, held) in _pendingKeys)
            {
                if (held && _held.Add(key)) _down.Add(key);
                else if (!held && (_held.Remove(key) || !_down.Contains(key))) _up.Add(key);
            }
            _pendingKeys.Clear();
            if (_mouseSet)
            {
                mousePosition = _pendingMouse;
                _mouseDown = _pendingMouseHeld && !_mouseHeld;
                _mouseUp = !_pendingMouseHeld && _mouseHeld;
                _mouseHeld = _pendingMouseHeld;
                _mouseSet = false;
            }
            if (_pendingTouches != null) { _touches = _pendingTouches; _pendingTouches = null; }
        }

        internal static void EndFrame()
        {
            _down.Clear(); _up.Clear();
            _mouseDown = _mouseUp = false;
            _touches = new Touch[0];
        }

        internal static void ResetAll()
        {
            _held.Clear(); _pendingKeys.Clear(); _pendingTouches = null; _mouseSet = false; _mouseHeld = false;
            mousePosition = Vector3.zero; multiTouchEnabled = true;
            EndFrame();
        }
    }
}
