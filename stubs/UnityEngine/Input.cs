// Stand-in for Unity's Input: touches, keys and the accelerometer come from the host, frame by frame;
// the mouse follows the first touch as on a phone; the host names the collider under the mouse.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu = 319, Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector3 lastMouse;
        // No raycasting here: the host names the object whose collider is under the mouse (EngineHost.Click).
        internal static GameObject mouseOver;

        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
        public static Touch[] touches { get { return touchFrames.Count > 0 ? touchFrames.Peek() : new Touch[0]; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get { Touch[] t = touches; if (t.Length > 0) lastMouse = t[0].position; return lastMouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && touches.Any(t => t.fingerId == 0 && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Any(t => t.fingerId == 0 && t.phase == TouchPhase.Began); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Any(t => t.fingerId == 0 && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)); }
        /// <summary>
        /// Keys are cleared at the end of every frame, so GetKey is true only in the frame a key
        /// was pressed, unlike Unity, where it stays true while the key is held; GetKeyDown gives
        /// the same answer as GetKey here.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyOf(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
        static KeyCode KeyOf(string name)
        {
            switch (name) { case "up": return KeyCode.UpArrow; case "down": return KeyCode.DownArrow; case "left": return KeyCode.LeftArrow; case "right": return KeyCode.RightArrow; case "space": return KeyCode.Space; }
            // A name that is neither listed above nor an enum name gives KeyCode.None, so the
            // lookup just returns false, whereas Unity throws an ArgumentException for an unknown
            // key name.
            return System.Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }

        internal static void QueueTouches(IEnumerable<Touch[]> frames) { foreach (Touch[] f in frames) touchFrames.Enqueue(f); }
        internal static void PressKey(KeyCode key) { keys.Add(key); }
        internal static bool Busy { get { return touchFrames.Count > 0 || keys.Count > 0; } }
        internal static void EndFrame()
        {
            if (touchFrames.Count > 0) { Touch[] t = touchFrames.Dequeue(); if (t.Length > 0) lastMouse = t[0].position; }
            keys.Clear();
        }
        internal static void Reset() { touchFrames.Clear(); keys.Clear(); acceleration = new Vector3(0f, 0f, -1f); lastMouse = Vector3.zero; mouseOver = null; }
    }
}
