// Stand-in for Unity's UnityEngine.Canvas: plain headless replacement, draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
