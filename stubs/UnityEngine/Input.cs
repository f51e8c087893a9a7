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
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static readonly List<KeyCode> _pendingKeys = new List<KeyCode>();
        static Touch[] _touches = new Touch[0], _pendingTouches;

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always zero here, unlike Unity, which reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];
        /// <summary>
        /// Always false here, unlike Unity, which reports the frame in which a key goes down. Only
        /// releases queued by SetKeyUp are ever seen.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        // Host side (stand-in only): a key released at the next Engine.Step.
        public static void SetKeyUp(KeyCode key) => _pendingKeys.Add(key);
        // The touches of the next frame only.
        public static void SetTouches(params Touch[] touches) => _pendingTouches = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            _up.UnionWith(_pendingKeys);
            _pendingKeys.Clear();
            if (_pendingTouches != null) { _touches = _pendingTouches; _pendingTouches = null; }
        }

        internal static void EndFrame()
        {
            _up.Clear();
            _touches = new Touch[0];
        }

        internal static void ResetAll()
        {
            _pendingKeys.Clear(); _pendingTouches = null;
            multiTouchEnabled = true;
            EndFrame();
        }
    }
}
