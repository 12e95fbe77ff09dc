// Stand-in for Unity's UnityEngine.Shader: plain headless replacement, only a name.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
