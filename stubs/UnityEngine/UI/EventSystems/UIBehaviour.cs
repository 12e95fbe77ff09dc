// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: plain headless replacement, not the real engine.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
