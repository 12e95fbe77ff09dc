// Stand-in for Photon PUN classic's RoomInfo (a room as the lobby lists it): plain headless replacement, not the real Photon library.
using ExitGames.Client.Photon;

public class RoomInfo
{
    public string Name { get; protected set; }
    public Hashtable CustomProperties { get; protected set; }

    internal RoomInfo(string name, Hashtable properties)
    {
        Name = name;
        CustomProperties = properties;
    }
}
