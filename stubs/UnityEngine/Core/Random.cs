// Stand-in for Unity's engine API (UnityEngine.Random): plain headless replacement, not the real engine.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();
        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        public static float value
        {
            // Stays below 1 here, while Unity's value can also return 1.
            get { return (float)_random.NextDouble(); }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }
}
