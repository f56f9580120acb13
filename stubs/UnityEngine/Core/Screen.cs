// Stand-in for UnityEngine: Screen, Resolution, Cursor, SystemInfo and QualitySettings (fixed values of a desktop player without a display).
namespace UnityEngine {
    public struct Resolution {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorMode {
        Auto = 0
    }

    /// <summary>The hardware cursor: there is no display, so setting it changes nothing.</summary>
    public static class Cursor {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
        }
    }

    public static class SystemInfo {
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsImageEffects { get { return true; } }
        public static int supportedRenderTargetCount { get { return 8; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int graphicsMemorySize { get { return 2048; } }
        public static int processorCount { get { return System.Environment.ProcessorCount; } }
    }

    public static class QualitySettings {
        static int level = 2;

        public static string[] names { get; } = { "Low", "Medium", "High" };

        public static int GetQualityLevel() {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) {
            if (index >= 0 && index < names.Length) level = index;
        }
    }
}
