// Stand-in for Unity's engine API (UnityEngine.Input): headless, no keyboard or pointer is ever pressed.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => false;

        public static bool GetMouseButton(int button) => false;
    }
}
