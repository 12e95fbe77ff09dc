// Stand-in for Photon PUN classic's Photon.MonoBehaviour: plain headless replacement, not the real Photon library.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}
