// Stand-in for Unity's UnityEngine.Camera: plain headless replacement, renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
