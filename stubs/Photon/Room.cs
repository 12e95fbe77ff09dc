// Stand-in for Photon PUN classic's Room (the room this client is in): plain headless replacement, not the real Photon library.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
    private readonly string[] _lobbyKeys;
    private int _lastActorId;

    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal int MasterClientId;

    /// <summary>
    /// Setting IsOpen, IsVisible or MaxPlayers only changes this object and is not checked, whereas
    /// PUN also sends each change to the server.
    /// </summary>
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    public int MaxPlayers { get; set; }
    public int PlayerCount
    {
        get { return Players.Count; }
    }

    internal Room(string name, RoomOptions options) : base(name, new Hashtable())
    {
        options = options ?? new RoomOptions();
        IsOpen = true;
        IsVisible = true;
        MaxPlayers = options.MaxPlayers;
        _lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
        if (options.CustomRoomProperties != null)
        {
            Merge(options.CustomRoomProperties);
        }
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Merge(propertiesToSet);
        PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    internal void AddPlayer(PhotonPlayer player)
    {
        player.ID = ++_lastActorId;
        Players.Add(player);
        if (Players.Count == 1)
        {
            MasterClientId = player.ID;
        }
    }

    internal bool IsFull
    {
        get { return MaxPlayers > 0 && PlayerCount >= MaxPlayers; }
    }

    // What the lobby shows of this room: only the properties named for the lobby.
    internal RoomInfo ToLobbyInfo()
    {
        Hashtable shown = new Hashtable();
        foreach (string key in _lobbyKeys)
        {
            if (CustomProperties.ContainsKey(key))
            {
                shown[key] = CustomProperties[key];
            }
        }
        return new RoomInfo(Name, shown);
    }

    private void Merge(Hashtable properties)
    {
        foreach (KeyValuePair<object, object> pair in properties)
        {
            if (pair.Value == null)
            {
                CustomProperties.Remove(pair.Key);
            }
            else
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
    }
}
