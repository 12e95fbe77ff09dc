// Stand-in for Unity's engine API (UnityEngine.Sprite): plain headless replacement, not the real engine.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = "" };
        }
    }
}
