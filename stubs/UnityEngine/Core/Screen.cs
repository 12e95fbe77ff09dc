// Stand-in for Unity's engine API (UnityEngine.Screen): plain headless replacement, not the real engine.
namespace UnityEngine
{
    public static class Screen
    {
        public static float dpi => 160f;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
