// Stand-in for Unity's engine API (UnityEngine.Time): plain headless replacement, not the real engine.
namespace UnityEngine
{
    public static class Time
    {
        internal static double GameTime;
        internal static double RealTime;
        internal static double LevelLoadTime;
        internal static float Delta;

        public static float time
        {
            get { return (float)GameTime; }
        }

        public static float deltaTime
        {
            get { return Delta; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)RealTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(GameTime - LevelLoadTime); }
        }

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            GameTime = 0;
            RealTime = 0;
            LevelLoadTime = 0;
            Delta = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
