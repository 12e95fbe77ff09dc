// Stand-in for Photon PUN classic's RoomOptions and TypedLobby: plain headless replacement, not the real Photon library.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}
