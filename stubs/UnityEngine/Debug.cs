// Stand-in for Unity's Debug: logs print to standard output and reach the log callback that Application holds.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity returns true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Emit(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Emit(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Emit(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, "UnityEngine.Debug:LogException(Exception)\n" + exception.StackTrace); }
        internal static void Uncaught(Exception exception) { Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }

        static void Emit(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.Report(text, stackTrace ?? Environment.StackTrace, type);
        }

        /// <summary>
        /// Does nothing here, while in Unity it pauses the Editor.
        /// </summary>
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
    }
}
