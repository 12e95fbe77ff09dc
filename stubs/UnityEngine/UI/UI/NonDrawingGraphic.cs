// Stand-in for the NonDrawingGraphic UI script (an invisible raycast target): plain headless replacement.
namespace UnityEngine.UI
{
    public class NonDrawingGraphic : MaskableGraphic
    {
    }
}
