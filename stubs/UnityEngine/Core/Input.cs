// Stand-in for UnityEngine: Input without a device (nothing pressed), Touch, TouchPhase and KeyCode.
namespace UnityEngine {
    public enum TouchPhase {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode {
        None = 0,
        Escape = 27
    }

    /// <summary>
    /// Answers "nothing pressed": there is no device. The host or a test feeds mousePosition, mouseScrollDelta and
    /// <see cref="SetTouches"/>.
    /// </summary>
    public static class Input {
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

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

        public static void SetTouches(params Touch[] touches) {
            currentTouches = touches ?? new Touch[0];
        }
        #endregion

        internal static void Reset() {
            currentTouches = new Touch[0];
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
