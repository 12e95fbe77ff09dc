// Stand-in for Photon PUN classic's PhotonNetwork: offline mode as PUN has it, online an in-process cloud with no other player; plain headless replacement, not the real Photon library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    private static readonly List<Room> _cloudRooms = new List<Room>();
    private static bool _offlineMode;
    private static bool _connecting;
    private static bool _connected;
    private static bool _busy;
    private static int _session;
    private static int _lastViewSubId;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;

    public static PhotonPlayer player { get; } = new PhotonPlayer(-1);
    public static Room room { get; private set; }

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    public static bool connected
    {
        get { return _offlineMode || _connected; }
    }

    public static bool isMasterClient
    {
        get { return _offlineMode || (room != null && room.MasterClientId == player.ID); }
    }

    public static double time
    {
        // Gives the local Time.time in this stub, whereas PUN gives the server's time, which all
        // clients share.
        get { return Time.time; }
    }

    public static bool offlineMode
    {
        get { return _offlineMode; }
        set
        {
            if (value == _offlineMode)
            {
                return;
            }
            if (value && connected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            _offlineMode = value;
            if (value)
            {
                SendMonoMessage("OnConnectedToMaster");
            }
            else
            {
                LeaveRoomLocally();
            }
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (_connecting || _connected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
            return false;
        }
        if (_offlineMode)
        {
            offlineMode = false;
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
        }
        _connecting = true;
        // The gameVersion argument is ignored here, whereas PUN uses it to keep players of
        // different versions apart.
        Answer(() =>
        {
            _connecting = false;
            _connected = true;
            SendMonoMessage("OnConnectedToPhoton");
            // As PUN does: with autoJoinLobby the master server answer is the lobby, else OnConnectedToMaster.
            Answer(() => SendMonoMessage(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster"));
        });
        return true;
    }

    public static void Disconnect()
    {
        if (_offlineMode)
        {
            offlineMode = false;
            SendMonoMessage("OnDisconnectedFromPhoton");
            return;
        }
        if (!_connecting && !_connected)
        {
            return;
        }
        _session++;
        _connecting = _connected = _busy = false;
        LeaveRoomLocally();
        Answer(() => SendMonoMessage("OnDisconnectedFromPhoton"));
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (_offlineMode)
        {
            return EnterOfflineRoom(roomName, roomOptions);
        }
        if (!ReadyForMatchmaking("CreateRoom"))
        {
            return false;
        }
        AnswerMatchmaking(() =>
        {
            string name = roomName ?? Guid.NewGuid().ToString();
            if (_cloudRooms.Any(r => r.Name == name))
            {
                SendMonoMessage("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            Room created = new Room(name, roomOptions);
            _cloudRooms.Add(created);
            Enter(created, true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (_offlineMode)
        {
            return EnterOfflineRoom(roomName, null);
        }
        if (!ReadyForMatchmaking("JoinRoom"))
        {
            return false;
        }
        AnswerMatchmaking(() =>
        {
            Room found = _cloudRooms.FirstOrDefault(r => r.Name == roomName);
            if (found == null)
            {
                SendMonoMessage("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist" });
            }
            else if (!found.IsOpen)
            {
                SendMonoMessage("OnPhotonJoinRoomFailed", (object)new object[] { (short)32764, "Game closed" });
            }
            else if (found.IsFull)
            {
                SendMonoMessage("OnPhotonJoinRoomFailed", (object)new object[] { (short)32765, "Game full" });
            }
            else
            {
                Enter(found, false);
            }
        });
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (_offlineMode)
        {
            return EnterOfflineRoom("offline room", null);
        }
        if (!ReadyForMatchmaking("JoinRandomRoom"))
        {
            return false;
        }
        AnswerMatchmaking(() =>
        {
            Room found = _cloudRooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && !r.IsFull
                && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                && HasProperties(r.ToLobbyInfo(), expectedCustomRoomProperties));
            if (found == null)
            {
                SendMonoMessage("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
            }
            else
            {
                Enter(found, false);
            }
        });
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        if (_offlineMode || !_connected)
        {
            return new RoomInfo[0];
        }
        return _cloudRooms.Where(r => r.IsOpen && r.IsVisible).Select(r => r.ToLobbyInfo()).ToArray();
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!connected || room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        // The prefab is created on this client only, and the group argument is ignored. PUN also
        // sends the instantiation to the other players in the room.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)prefab, position, rotation);
        foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
        {
            _lastViewSubId = _lastViewSubId % 999 + 1;
            view.viewID = player.ID * 1000 + _lastViewSubId;
            view.ownerId = player.ID;
            view.instantiationData = data;
        }
        Send(go.GetComponents<UnityEngine.MonoBehaviour>(), "OnPhotonInstantiate", new PhotonMessageInfo());
        return go;
    }

    public static void LoadLevel(string levelName)
    {
        // Only loads the scene here and ignores automaticallySyncScene. In PUN, with that flag
        // set, the master client's LoadLevel makes the other clients in the room load the same
        // level.
        SceneManager.LoadScene(levelName);
    }

    // PUN's SendMonoMessage: every active MonoBehaviour that has a method of that name gets it, as SendMessage would.
    internal static void SendMonoMessage(string methodName, params object[] args)
    {
        Send(UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>(), methodName, args);
    }

    private static void Send(UnityEngine.MonoBehaviour[] receivers, string methodName, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in receivers)
        {
            if (behaviour == null)
            {
                continue;
            }
            MethodInfo method = FindMethod(behaviour.GetType(), methodName, args.Length);
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    private static MethodInfo FindMethod(Type type, string methodName, int argCount)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                int count = method.GetParameters().Length;
                if (method.Name == methodName && (count == argCount || count == 0))
                {
                    return method;
                }
            }
        }
        return null;
    }

    private static bool EnterOfflineRoom(string roomName, RoomOptions roomOptions)
    {
        if (room != null)
        {
            Debug.LogError("In offline mode you still have to leave a room to enter another.");
            return false;
        }
        room = new Room(roomName, roomOptions);
        room.AddPlayer(player);
        SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
        return true;
    }

    private static void Enter(Room target, bool created)
    {
        target.AddPlayer(player);
        room = target;
        if (created)
        {
            SendMonoMessage("OnCreatedRoom");
        }
        SendMonoMessage("OnJoinedRoom");
    }

    private static void LeaveRoomLocally()
    {
        if (room != null)
        {
            room.Players.Remove(player);
            if (room.PlayerCount == 0)
            {
                _cloudRooms.Remove(room);
            }
        }
        room = null;
        player.ID = -1;
        _lastViewSubId = 0;
    }

    private static bool ReadyForMatchmaking(string operation)
    {
        if (!_connected || _busy || room != null)
        {
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        return true;
    }

    private static void AnswerMatchmaking(Action action)
    {
        _busy = true;
        Answer(() =>
        {
            _busy = false;
            action();
        });
    }

    // A server answer arrives on a later frame, unless the client disconnected meanwhile.
    private static void Answer(Action action)
    {
        int session = _session;
        EngineHost.Post(() =>
        {
            if (session == _session)
            {
                action();
            }
        });
    }

    private static bool HasProperties(RoomInfo info, Hashtable expected)
    {
        return expected == null || expected.All(p => info.CustomProperties.ContainsKey(p.Key) && Equals(info.CustomProperties[p.Key], p.Value));
    }
}
