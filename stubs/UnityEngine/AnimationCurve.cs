// Stand-in for Unity's AnimationCurve, Keyframe and WrapMode (UnityEngine): only the members the game's scripts call.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        Keyframe[] k;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        // Reading gives a copy; writing stores a copy ordered by time.
        public Keyframe[] keys
        {
            get { return (Keyframe[])k.Clone(); }
            set
            {
                k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Keyframe[] sorted = new Keyframe[k.Length];
                int[] order = new int[k.Length];
                for (int i = 0; i < order.Length; i++) order[i] = i;
                // Stable by time, so keys with equal times keep their order.
                Array.Sort(order, (a, b) => k[a].time != k[b].time ? k[a].time.CompareTo(k[b].time) : a.CompareTo(b));
                for (int i = 0; i < order.Length; i++) sorted[i] = k[order[i]];
                k = sorted;
            }
        }

        public int length { get { return k.Length; } }

        // Cubic Hermite interpolation between the two keys around time, using the left key's
        // outTangent and the right key's inTangent (slopes in value per second). Outside the key
        // range Loop and PingPong repeat the curve; every other wrap mode holds the end value.
        public float Evaluate(float time)
        {
            if (k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;
            float t0 = k[0].time, tn = k[k.Length - 1].time, span = tn - t0;
            if (time < t0 || time > tn)
            {
                WrapMode mode = time < t0 ? preWrapMode : postWrapMode;
                if (span > 0f && mode == WrapMode.Loop) time = t0 + Mathf.Repeat(time - t0, span);
                else if (span > 0f && mode == WrapMode.PingPong) time = t0 + Mathf.PingPong(time - t0, span);
                else return time < t0 ? k[0].value : k[k.Length - 1].value;
            }
            int lo = 0, hi = k.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (k[mid].time < time) lo = mid; else hi = mid;
            }
            Keyframe a = k[lo], b = k[hi];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }
}
