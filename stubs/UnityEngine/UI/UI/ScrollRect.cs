// Stand-in for Unity's UnityEngine.UI.ScrollRect: plain headless replacement, holds content and scroll position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private RectTransform _viewport;
        private float _verticalNormalizedPosition = 1f;

        public RectTransform content
        {
            get { return _content; }
            set { _content = value; }
        }

        public RectTransform viewport
        {
            get { return _viewport; }
            set { _viewport = value; }
        }

        /// <summary>
        /// Stored only; Unity's derives it from content bounds and moves the content.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set { _verticalNormalizedPosition = Mathf.Clamp01(value); }
        }
    }
}
