// Stand-in for Photon PUN classic's PhotonPlayer: plain headless replacement, not the real Photon library.
public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }

    internal PhotonPlayer(int id)
    {
        ID = id;
    }

    // The in-process cloud has no other player: the only one to find is this client in its room.
    public static PhotonPlayer Find(int id)
    {
        PhotonPlayer local = PhotonNetwork.player;
        return PhotonNetwork.room != null && local.ID == id ? local : null;
    }
}
