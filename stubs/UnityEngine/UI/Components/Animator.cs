// Stand-in for Unity's UnityEngine.Animator: plain headless replacement; every state and clip lasts 0 s.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void StopPlayback()
        {
        }

        public void Rebind()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Always length 0 here, unlike Unity, which reports the playing state's length.
            return new AnimatorStateInfo(0f);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float length)
        {
            this.length = length;
        }

        public float length { get; }
    }

    public struct AnimatorClipInfo
    {
    }
}
