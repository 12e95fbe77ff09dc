// Stand-in for Photon PUN classic's PhotonMessageInfo and PhotonStream: plain headless replacement, not the real Photon library.
public struct PhotonMessageInfo
{
}

public class PhotonStream
{
}
