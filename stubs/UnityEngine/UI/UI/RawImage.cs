// Stand-in for Unity's UnityEngine.UI.RawImage: plain headless replacement, nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
