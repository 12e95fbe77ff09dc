// Stand-in for Unity's UnityEngine.Networking.NetworkManager: plain headless replacement, no networking.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
    }
}
