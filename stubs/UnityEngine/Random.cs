// Stand-in for Unity's Random (UnityEngine): only the members the game's scripts call, plus seed for repeatable runs.
namespace UnityEngine
{
    public static class Random
    {
        static int seedValue = System.Environment.TickCount;
        static System.Random rng = new System.Random(seedValue);

        public static int seed
        {
            get { return seedValue; }
            set { seedValue = value; rng = new System.Random(value); }
        }

        // A float in 0..1 with both ends included.
        public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // min and max both included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min included, max excluded; with max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (max > min) return (int)rng.NextInt64(min, max);
            if (max < min) return (int)(min - rng.NextInt64(0, (long)min - max));
            return min;
        }
    }
}
