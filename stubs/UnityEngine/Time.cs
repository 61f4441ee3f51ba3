// Stand-in for Unity's Time: a simulated clock that the host steps in fixed frames; timeScale scales game time.
namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, unscaledDeltaValue, fixedDelta = 0.02f, scale = 1f;
        static bool inFixed;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDelta : scaledDelta; } }
        /// <summary>
        /// This value is not smoothed: it is the last frame's scaled delta, whereas Unity averages
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return scaledDelta; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get { return unscaledDeltaValue; } }
        /// <summary>
        /// This follows the simulated frames rather than the wall clock that Unity reads.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = Mathf.Max(value, 0.0001f); } }
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaValue = dt;
            unscaledTime += dt;
            scaledDelta = dt * scale;
            time += scaledDelta;
        }
        internal static void BeginFixed() { inFixed = true; fixedTime += fixedDelta; }
        internal static void EndFixed() { inFixed = false; }
        internal static void Reset()
        {
            time = unscaledTime = fixedTime = scaledDelta = unscaledDeltaValue = 0f;
            fixedDelta = 0.02f; scale = 1f; frameCount = 0; inFixed = false;
        }
    }
}
