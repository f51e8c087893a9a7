// Stand-in for Unity's UnityEngine.Input (engine not rebuilt): keys and touches that the host sets
// (Input.SetKeyUp/SetTouches, stand-in only) for the next Engine.Step; the mouse is never pressed.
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
        Escape = 27, G = 103, H = 104
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool held)> _pendingKeys = new List<(KeyCode, bool)>();
        static Touch[] _touches = new Touch[0], _pendingTouches;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        // Host side (stand-in only): each applies at the next Engine.Step; held states persist until changed.
        public static void SetKeyUp(KeyCode key) => _pendingKeys.Add((key, false));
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
            if (_pendingTouches != null) { _touches = _pendingTouches; _pendingTouches = null; }
        }

        internal static void EndFrame()
        {
            _down.Clear(); _up.Clear();
            _touches = new Touch[0];
        }

        internal static void ResetAll()
        {
            _held.Clear(); _pendingKeys.Clear(); _pendingTouches = null;
            multiTouchEnabled = true;
            EndFrame();
        }
    }
}
