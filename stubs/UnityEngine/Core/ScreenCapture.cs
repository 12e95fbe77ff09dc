// Stand-in for Unity's engine API (UnityEngine.ScreenCapture): headless, nothing is drawn, so no screenshot is written.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("CaptureScreenshot: nothing is drawn headless, " + filename + " not written");
        }
    }
}
