// Stand-in for Unity's Application: scene loading by name, the log callback, paths from settings; OpenURL and Quit print.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback logHandler;
        static bool reporting;

        /// <summary>Set by Quit; the host ends its loop when it sees it.</summary>
        public static bool quitRequested { get; internal set; }
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        /// <summary>The folder of PlayerPrefs and the game's cached files: the PERSISTENT_DATA_PATH setting, else a folder in the home directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }
        internal static void Report(string condition, string stackTrace, LogType type)
        {
            if (logHandler == null || reporting) return;
            reporting = true;
            try { logHandler(condition, stackTrace, type); } finally { reporting = false; }
        }
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); quitRequested = true; }
        internal static void Reset() { logHandler = null; quitRequested = false; loadedLevel = -1; loadedLevelName = ""; }
    }
}
