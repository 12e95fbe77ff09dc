// Stand-in for Unity's UnityEngine.AudioClip: plain headless replacement, a length and no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
    }
}
