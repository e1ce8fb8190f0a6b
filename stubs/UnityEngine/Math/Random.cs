// Stand-in for the Unity engine (UnityEngine): Random, a seedable xorshift128 generator (InitState / the obsolete seed).
using System;
namespace UnityEngine
{
    /// <summary>
    /// Keeps one shared xorshift128 state, seeded from the tick count on first use and reset by
    /// InitState or seed; every draw below advances it.
    /// </summary>
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int lastSeed;
        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            lastSeed = seed;
            s0 = (uint)seed; s1 = s0 * 1812433253u + 1u; s2 = s1 * 1812433253u + 1u; s3 = s2 * 1812433253u + 1u;
        }
        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed { get => lastSeed; set => InitState(value); }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }
        // [0,1], both ends included as in Unity.
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;
        // min..max inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;
        // min inclusive, max exclusive; min when they are equal; (max,min] when max < min.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return (int)(min + (long)(Next() % (uint)((long)max - min)));
            return (int)(min - (long)(Next() % (uint)((long)min - max)));
        }
        public static Vector2 insideUnitCircle
        {
            get { while (true) { Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f); if (p.sqrMagnitude <= 1f) return p; } }
        }
        public static Vector3 insideUnitSphere
        {
            get { while (true) { Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f); if (p.sqrMagnitude <= 1f) return p; } }
        }
        public static Vector3 onUnitSphere
        {
            get { while (true) { Vector3 p = insideUnitSphere; float m = p.sqrMagnitude; if (m > 1E-4f) return p / (float)Math.Sqrt(m); } }
        }
        public static Quaternion rotation
        {
            get { while (true) { Vector4 v = new Vector4(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f, value * 2f - 1f); float m = v.sqrMagnitude; if (m > 1E-4f && m <= 1f) { v /= (float)Math.Sqrt(m); return new Quaternion(v.x, v.y, v.z, v.w); } } }
        }
        /// <summary>
        /// Unlike Unity, where only rotationUniform promises a uniform spread, this is the same
        /// sampler as rotation.
        /// </summary>
        public static Quaternion rotationUniform => rotation;
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
