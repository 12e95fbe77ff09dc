// Stand-in for Unity's UnityEngine.UI.Image: plain headless replacement, holds its state, nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] private Sprite _sprite;
        [SerializeField] private Type _type;
        [SerializeField] private bool _preserveAspect;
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

        public Type type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool preserveAspect
        {
            get { return _preserveAspect; }
            set { _preserveAspect = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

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
