// Stands in for Unity's Random: seeded from EngineHost.RandomSeed, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng;
        static System.Random Rng { get { return rng ?? (rng = new System.Random(EngineHost.RandomSeed)); } }

        public static int seed { set { rng = new System.Random(value); } }
        public static float value { get { return (float)Rng.NextDouble(); } }
        // max is excluded; an empty range gives min.
        public static int Range(int min, int max) { return max <= min ? min : Rng.Next(min, max); }
        // max is included.
        public static float Range(float min, float max) { return min + (float)Rng.NextDouble() * (max - min); }

        internal static void Reset() { rng = null; }
    }
}
