// Stand-in for Photon PUN classic's PhotonTargets and DisconnectCause enums: plain headless replacement, not the real Photon library.
public enum PhotonTargets
{
    MasterClient = 2,
    AllBuffered = 3,
    AllViaServer = 5
}

public enum DisconnectCause
{
    MaxCcuReached
}
