// Stand-in for Unity's UnityEngine.Animator: plain headless replacement; records triggers, every state and clip lasts 0 s.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly List<string> _triggers = new List<string>();

        public IReadOnlyList<string> Triggers
        {
            get { return _triggers; }
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public void StopPlayback()
        {
        }

        public void Rebind()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(0f, 1f);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float length, float normalizedTime)
        {
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }

        public float normalizedTime { get; }
    }

    public struct AnimatorClipInfo
    {
    }
}
