// Stand-in for Unity's UnityEngine.SpriteMask: plain headless replacement, masks nothing.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }
}
