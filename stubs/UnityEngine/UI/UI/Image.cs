// Stand-in for Unity's UnityEngine.UI.Image: plain headless replacement, holds its state, nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;
        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : _sprite; }
            set { _overrideSprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Uses the raw sprite rect; Unity divides it by pixelsPerUnit first.
        /// </summary>
        public override void SetNativeSize()
        {
            Sprite active = overrideSprite;
            RectTransform rt = rectTransform;
            if (active != null && rt != null)
            {
                rt.sizeDelta = new Vector2(active.rect.width, active.rect.height);
            }
        }
    }
}
