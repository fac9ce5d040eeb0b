// Stand-in for UnityEngine.Random (the engine's global random number source).
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random source = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + source.NextInt64((long)maxExclusive - minInclusive));
            return (int)(minInclusive - source.NextInt64((long)minInclusive - maxExclusive));
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = source.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
