// Stand-in for Unity's UnityEngine.Animator: plain headless replacement; records triggers, every state and clip lasts 0 s.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private List<string> _triggers;
        private int _triggersOwner;

        // Triggers set so far; a clone made by Instantiate starts with none.
        public IReadOnlyList<string> Triggers
        {
            get { return OwnTriggers(); }
        }

        public void SetTrigger(string name)
        {
            OwnTriggers().Add(name);
        }

        private List<string> OwnTriggers()
        {
            if (_triggers == null || _triggersOwner != GetInstanceID())
            {
                _triggers = new List<string>();
                _triggersOwner = GetInstanceID();
            }
            return _triggers;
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
