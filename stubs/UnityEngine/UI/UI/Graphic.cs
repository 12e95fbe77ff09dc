// Stand-in for Unity's UnityEngine.UI.Graphic / MaskableGraphic: plain headless replacement, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultMaterial;

        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _raycastTarget = true;
        private Material _material;

        private static Material defaultGraphicMaterial
        {
            get { return _defaultMaterial ?? (_defaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        public virtual Material material
        {
            get { return _material != null ? _material : defaultGraphicMaterial; }
            set { _material = value; }
        }

        /// <summary>
        /// Returns material unchanged; Unity's version first passes it through each
        /// IMaterialModifier on the object, such as a Mask.
        /// </summary>
        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
