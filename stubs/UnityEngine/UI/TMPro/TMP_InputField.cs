// Stand-in for TextMeshPro's TMPro.TMP_InputField: plain headless replacement, holds text and raises its events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = string.Empty;
        private OnChangeEvent _onValueChanged;

        public OnChangeEvent onValueChanged
        {
            get { return UnityEventBase.Of(ref _onValueChanged, this); }
        }

        public string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? string.Empty;
                if (_text == newText)
                {
                    return;
                }
                _text = newText;
                onValueChanged.Invoke(_text);
            }
        }
    }
}
