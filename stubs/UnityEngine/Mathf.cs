// Stand-in for the Unity engine's Mathf and Random: the maths helpers and random numbers the
// game uses (Random.Range with ints excludes max, with floats includes it).
namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f)
        {
            return System.Math.Abs(f);
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int FloorToInt(float f)
        {
            return (int)System.Math.Floor(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? generator.Next(min, max) : generator.Next(max + 1, min + 1);
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so in this stub max is reached only through float
            // rounding, while Unity's float Random.Range includes max.
            return min + (float)generator.NextDouble() * (max - min);
        }
    }
}
