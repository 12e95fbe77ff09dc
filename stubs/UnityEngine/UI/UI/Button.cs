// Stand-in for Unity's UnityEngine.UI.Button: plain headless replacement, onClick raised by its callers.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick;

        public ButtonClickedEvent onClick
        {
            get { return UnityEventBase.Of(ref _onClick, this); }
        }
    }
}
