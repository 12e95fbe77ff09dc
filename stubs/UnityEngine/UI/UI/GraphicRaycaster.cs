// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: plain headless replacement, only switched on and off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
