// Stand-in for Unity's UnityEngine.UI.LayoutElement: plain headless replacement.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
    }
}
