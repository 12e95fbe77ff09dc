// Stand-in for Unity's engine API (UnityEngine.TouchScreenKeyboard): headless, the on-screen keyboard is never shown.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool visible => false;
    }
}
