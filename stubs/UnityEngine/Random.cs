// Stand-in for UnityEngine.Random (Unity 4): one seeded generator, so runs repeat; Headless.Engine.Reset restarts it.
namespace UnityEngine
{
    public sealed class Random
    {
        const int DefaultSeed = 12345;
        static System.Random s_rng = new System.Random(DefaultSeed);

        internal static void Restart() { s_rng = new System.Random(DefaultSeed); }

        // 0..1, both ends possible.
        public static float value { get { return (float)(s_rng.Next(0, 16777217) / 16777216.0); } }

        // min..max, both ends inclusive.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min..max-1 (max exclusive); min when equal; (max, min] when min > max, as Unity.
        public static int Range(int min, int max)
        {
            if (min < max) return s_rng.Next(min, max);
            if (min > max) return min - s_rng.Next(0, min - max);
            return min;
        }
    }
}
