// Stand-in for Photon PUN classic's PhotonMessageInfo and PhotonStream: plain headless replacement, not the real Photon library.
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public readonly double timestamp;

    public PhotonMessageInfo(PhotonPlayer player, double time, PhotonView view)
    {
        sender = player;
        timestamp = time;
        photonView = view;
    }
}

public class PhotonStream
{
}
