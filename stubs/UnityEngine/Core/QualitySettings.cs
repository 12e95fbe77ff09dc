// Stand-in for Unity's engine API (UnityEngine.QualitySettings): plain headless replacement, not the real engine.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
