// Stand-in for UnityEngine: Application (paths, platform, quit, log callback, level loading without scenes) and its enums.
using System;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public enum NetworkReachability {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage {
        English = 10,
        German = 15
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath {
            get { return Engine.DataPath; }
        }

        public static bool isPlaying {
            get { return true; }
        }

        public static RuntimePlatform platform {
            get {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string unityVersion {
            get { return "5.6.7f1"; }
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get; private set; } = "";

        internal static bool quitRequested;

        public static void Quit() {
            if (quitRequested) return;
            quitRequested = true;
            Engine.SendToAll("OnApplicationQuit");
        }

        // Scenes are not part of the stand-in: loading a level completes at once and only records its name.
        public static AsyncOperation LoadLevelAsync(string name) {
            loadedLevelName = name;
            return new AsyncOperation();
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name) {
            return new AsyncOperation();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static void Reset() {
            logMessageReceived = null;
            quitRequested = false;
            loadedLevelName = "";
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }
    }
}
