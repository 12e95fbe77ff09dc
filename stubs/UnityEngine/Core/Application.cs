// Stand-in for Unity's engine API (UnityEngine.Application): plain headless replacement, not the real engine.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath => EngineHost.DataPath;

        public static SystemLanguage systemLanguage => EngineHost.Language;

        public static string version => "1.0";

        public static string identifier => "com.DefaultCompany.CardGame";

        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }
}
