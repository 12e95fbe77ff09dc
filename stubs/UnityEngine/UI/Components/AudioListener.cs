// Stand-in for Unity's UnityEngine.AudioListener: plain headless replacement, hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
