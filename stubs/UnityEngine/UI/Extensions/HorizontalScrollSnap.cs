// Stand-in for UnityEngine.UI.Extensions.HorizontalScrollSnap: plain headless replacement, only switched on and off.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
    }
}
