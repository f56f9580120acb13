// Stand-in for UnityEngine: Debug (console output raising Application.logMessageReceived) and LogType.
using System;

namespace UnityEngine {
    public enum LogType {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) {
            Write(LogType.Log, message, null);
        }

        public static void LogWarning(object message) {
            Write(LogType.Warning, message, null);
        }

        public static void LogError(object message) {
            Write(LogType.Error, message, null);
        }

        public static void LogError(object message, Object context) {
            Write(LogType.Error, message, null);
        }

        public static void LogException(Exception exception) {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context) {
            LogException(exception);
        }

        static void Write(LogType type, object message, string stackTrace) {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type + ": ";
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(prefix + text);
            else Console.Error.WriteLine(prefix + text);
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }
}
