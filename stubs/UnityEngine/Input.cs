// Stand-in for Unity's Input: keys, mouse buttons and touches that the host feeds; a key pressed by the
// host is down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Press marks a key down and held, and EndFrame turns every held key into up and clears the
    /// rest, so GetKey stays true for one frame only, unlike Unity, where it lasts until release.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly List<Touch> s_Touches = new List<Touch>();

        /// <summary>
        /// Settable here, unlike Unity's read-only mousePosition.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>Host side: the key goes down now and up at the end of the next frame.</summary>
        public static void Press(KeyCode key)
        {
            s_Down.Add(key);
            s_Held.Add(key);
        }

        internal static void EndFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Held);
            s_Down.Clear();
            s_Held.Clear();
            s_Touches.Clear();
        }

        internal static void Reset()
        {
            s_Down.Clear();
            s_Held.Clear();
            s_Up.Clear();
            s_Touches.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2,
    }
}
