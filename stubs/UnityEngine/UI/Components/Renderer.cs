// Stand-in for Unity's UnityEngine.Renderer: plain headless replacement, draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }
}
