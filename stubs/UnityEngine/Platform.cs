// Stand-in for Unity's platform classes: Screen and Resolution, SystemInfo and DeviceType, QualitySettings, and the
// Android JNI bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI, AndroidJavaRunnable). They keep the values they
// are given and do nothing else; the quality level is kept in PlayerPrefs, as Unity's player keeps it. SystemInfo
// answers from settings (environment variables DEVICE_MODEL, DEVICE_NAME, DEVICE_TYPE, GRAPHICS_DEVICE_NAME,
// GRAPHICS_DEVICE_ID, GRAPHICS_DEVICE_VENDOR_ID), else plain defaults; the Java bridge reaches no Java and answers
// defaults (a blank object where an object is asked for).
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static int screenWidth = 1280, screenHeight = 720;
        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = -2;
        /// <summary>
        /// The refresh rate is always 60 here, while Unity reports the display's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = screenWidth, height = screenHeight, refreshRate = 60 }; } }
        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        /// <summary>
        /// Here preferredRefreshRate is ignored and the new size takes effect at once; Unity uses
        /// the refresh rate and switches the resolution only when the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            screenWidth = Math.Max(1, width); screenHeight = Math.Max(1, height); fullScreen = fullscreen;
        }
        internal static void Reset() { screenWidth = 1280; screenHeight = 720; fullScreen = true; }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public sealed class SystemInfo
    {
        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
        static int IntSetting(string name, int fallback) { return int.TryParse(Setting(name, ""), out int v) ? v : fallback; }

        public static string deviceModel { get { return Setting("DEVICE_MODEL", "StandInDevice"); } }
        public static string deviceName { get { return Setting("DEVICE_NAME", "<unknown>"); } }
        public static DeviceType deviceType { get { return Enum.TryParse(Setting("DEVICE_TYPE", ""), true, out DeviceType t) ? t : DeviceType.Handheld; } }
        public static string graphicsDeviceName { get { return Setting("GRAPHICS_DEVICE_NAME", "Null Device"); } }
        public static int graphicsDeviceID { get { return IntSetting("GRAPHICS_DEVICE_ID", 0); } }
        public static int graphicsDeviceVendorID { get { return IntSetting("GRAPHICS_DEVICE_VENDOR_ID", 0); } }
    }

    public sealed class QualitySettings
    {
        static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        // As Unity's player does, the level set is kept in PlayerPrefs under UnityGraphicsQuality and is the level of the next start.
        const string levelKey = "UnityGraphicsQuality";

        public static string[] names { get { return (string[])levelNames.Clone(); } }
        public static int GetQualityLevel() { return PlayerPrefs.GetInt(levelKey, 3); }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// Here applyExpensiveChanges is ignored and only the stored level changes; in Unity,
        /// passing false skips costly changes such as anti-aliasing.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { PlayerPrefs.SetInt(levelKey, Mathf.Clamp(index, 0, levelNames.Length - 1)); }

        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int antiAliasing { get; set; }
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
        public static int shadowCascades { get; set; } = 1;
        public static float shadowDistance { get; set; } = 40f;
        public static int vSyncCount { get; set; } = 1;
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
    }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Here args are ignored and no Java object is made, and Dispose releases nothing; Unity's
        /// constructor builds the object through JNI and throws if the class cannot be found.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        readonly string className;

        static T Blank<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("java.lang.Object");
            return default(T);
        }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
        public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }
        public T GetStatic<T>(string fieldName) { return Blank<T>(); }
        public void Dispose() { }
        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public sealed class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}
