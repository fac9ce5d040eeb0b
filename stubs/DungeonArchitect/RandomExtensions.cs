// Stand-in for DungeonArchitect's global RandomExtensions: System.Random helpers (Range includes both ends).
using System;

public static class RandomExtensions
{
    public static int Range(this Random random, int min, int max)
    {
        return (int)Math.Round(min + random.NextDouble() * (max - min));
    }

    public static float value(this Random random)
    {
        return (float)random.NextDouble();
    }
}
