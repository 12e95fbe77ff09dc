// Stand-in for Unity's UnityEngine.UI.Scrollbar: plain headless replacement, value in 0..1, onValueChanged raised.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _value;
        private ScrollEvent _onValueChanged;

        public ScrollEvent onValueChanged
        {
            get { return UnityEventBase.Of(ref _onValueChanged, this); }
        }

        /// <summary>
        /// Clamped to 0..1 only; Unity also rounds to numberOfSteps when that is above 1.
        /// </summary>
        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (_value == clamped)
                {
                    return;
                }
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
