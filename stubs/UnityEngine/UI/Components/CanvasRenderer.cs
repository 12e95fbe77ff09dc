// Stand-in for Unity's UnityEngine.CanvasRenderer: plain headless replacement, draws nothing.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
    }
}
