// Stand-in for UnityEngine: Input without a device (nothing pressed unless fed), Touch, TouchPhase and KeyCode.
using System.Collections.Generic;

namespace UnityEngine {
    public enum TouchPhase {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>
    /// Answers "nothing pressed" unless the host or a test feeds state: <see cref="SetKey"/>, <see cref="SetButton"/>,
    /// <see cref="SetMouseButton"/>, mousePosition, mouseScrollDelta, <see cref="SetTouches"/>. Fed "down"/"up" edges
    /// last until the end of the next Engine.Step.
    /// </summary>
    public static class Input {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly HashSet<int> mouse = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] currentTouches = new Touch[0];
        static int edgeFrame = -1;

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool anyKey {
            get { return keys.Count > 0 || buttons.Count > 0 || mouse.Count > 0; }
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { Expire(); return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Expire(); return keysUp.Contains(key); }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { Expire(); return buttonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { Expire(); return buttonsUp.Contains(buttonName); }
        public static bool GetMouseButton(int button) { return mouse.Contains(button); }
        public static bool GetMouseButtonDown(int button) { Expire(); return mouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { Expire(); return mouseUp.Contains(button); }

        public static float GetAxis(string axisName) {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static int touchCount {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static Touch GetTouch(int index) {
            return currentTouches[index];
        }

        #region Feeding (host and tests)
        public static void SetKey(KeyCode key, bool pressed) {
            Feed(keys, keysDown, keysUp, key, pressed);
        }

        public static void SetButton(string buttonName, bool pressed) {
            Feed(buttons, buttonsDown, buttonsUp, buttonName, pressed);
        }

        public static void SetMouseButton(int button, bool pressed) {
            Feed(mouse, mouseDown, mouseUp, button, pressed);
        }

        public static void SetAxis(string axisName, float value) {
            axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] touches) {
            currentTouches = touches ?? new Touch[0];
        }

        static void Feed<T>(HashSet<T> held, HashSet<T> down, HashSet<T> up, T item, bool pressed) {
            Expire();
            edgeFrame = Time.frameCount + 1;
            if (pressed && held.Add(item)) down.Add(item);
            if (!pressed && held.Remove(item)) up.Add(item);
        }

        // Edges fed before a frame are seen during that frame and forgotten after it.
        static void Expire() {
            if (edgeFrame < 0 || Time.frameCount <= edgeFrame) return;
            keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); mouseDown.Clear(); mouseUp.Clear();
            edgeFrame = -1;
        }
        #endregion

        internal static void Reset() {
            keys.Clear(); keysDown.Clear(); keysUp.Clear();
            buttons.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            mouse.Clear(); mouseDown.Clear(); mouseUp.Clear();
            axes.Clear();
            currentTouches = new Touch[0];
            edgeFrame = -1;
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
