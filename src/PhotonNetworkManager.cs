/*
 * Wraps PUN connection and matchmaking. Connect stores a success callback and an error callback,
 * names the player from the current profile and connects. If a connection is already up, it loads
 * the game scene in offline mode or else fires the callback. The PUN callbacks carry the flow on.
 * In a random PvP game, they join a random room that matches the Random flag and the current
 * rules, or create a two-player room with those properties when none matches. The first player in
 * a room loads the game scene. Connection failures show a popup whose confirm action is the stored
 * error callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ExitGames.Client.Photon;
using System;

public class PhotonNetworkManager : Photon.PunBehaviour {

    #region Public Variables


    /// <summary>
    /// Set only in Awake, and only once Loader is initialized.
    /// </summary>
    public static PhotonNetworkManager Instance;

    public string roomName = "VVR";

    #endregion


    #region Private Variables


    private const string VERSION = "1";

    #endregion


    #region custom properties hash
    /// <summary>
    /// Short keys for custom room properties. Random and Rules are matched by JoinRandomRoom and
    /// listed for the lobby when a room is created.
    /// </summary>
    public class RoomProperty
    {
        public const string FriendList = "fl";
        public const string StartTime = "st";
        public const string Random = "rnd";
        public const string Rules = "rl";
    }
    #endregion
    #region private components
    [SerializeField]
    private Button PlayBtn;

    [SerializeField]
    private Text connectText;

    /// <summary>
    /// _callback is cleared after it fires once. _onError is kept, so every later failure popup
    /// uses it.
    /// </summary>
    private Action _callback;
    private Action _onError;
    #endregion


    #region MonoBehaviour CallBacks

    private void Awake()
    {
        Debug.Log("@Awake");
        PhotonNetwork.autoJoinLobby = true;
        // With scene sync on, a LoadLevel by the master client takes the other players in the room
        // to the same scene.
        PhotonNetwork.automaticallySyncScene = true;
        // When the loader is not ready, it is loaded and this object neither registers as Instance
        // nor persists.
        if (!Loader.Initialized)
        {
            Loader.LoadItself();
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        Debug.Log("@Start");
    }

    #endregion

    #region Public Methods
    public void Connect()
    {
        Connect(null, null);
    }
    public void Connect(Action callback, Action onError)
    {
        _callback = callback;
        _onError = onError;
        // The player name is set from the profile before any connection, whatever the branch.
        PhotonNetwork.playerName = ProfileManager.GetCurrentProfile().GetPlayerName();
        if (!PhotonNetwork.connected)
        {
            Debug.Log("@Not connected");
            PhotonNetwork.ConnectUsingSettings(VERSION);
        }
        else
        {
            Debug.Log("@Connected");
            // In offline mode the game scene loads straight away and the stored callback is not
            // called here.
            if (PhotonNetwork.offlineMode)
            {
                PhotonNetwork.LoadLevel(SceneNames.Game.ToString());
            }
            else if (_callback != null)
            {
                _callback();
                // Clearing the callback makes it fire only once.
                _callback = null;
            }
        }
    }
    #endregion
    #region CallbackMethods

    public override void OnConnectedToPhoton()
    {
        base.OnConnectedToPhoton();
        Debug.Log("@OnConnectedToPhoton");
    }

    public override void OnJoinedLobby()
    {
        base.OnJoinedLobby();
        Debug.Log("@OnJoinedLobby");
        // CurrGame is null-checked before its Type is read. The cast assumes that a multiplayer
        // game is a PvP.
        if (!PhotonNetwork.offlineMode && GameManager.CurrGame != null && GameManager.CurrGame.Type == GameType.MULTIPLAYER && ((PvP)GameManager.CurrGame).Mode == PvP.ModeType.Random)
        {
            AutoMatchmaching();
        }
        // The callback fires even after matchmaking has started, and it is cleared in either case.
        if (_callback != null)
        {
            _callback();
        }
        _callback = null;
    }

    public void AutoMatchmaching()
    {
        // Two properties are expected: Random set to true and Rules set to the current rule type's
        // name. The 0 puts no filter on max players.
        Hashtable hash = new Hashtable();
        hash.Add(RoomProperty.Random, true);
        hash.Add(RoomProperty.Rules, GameRulesController.GetCurrentGameRules()._rulesType.ToString());
        Debug.Log(GameRulesController.GetCurrentGameRules()._rulesType.ToString());
        PhotonNetwork.JoinRandomRoom(hash, 0);
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public void PlayOffline()
    {
        Debug.Log("@PlayOffline");
        PhotonNetwork.offlineMode = true;
    }



    private void Update()
    { }
    public override void OnConnectedToMaster()
    {
        Debug.Log("@OnConnectedToMaster() was called by PUN, isOffline?: " + PhotonNetwork.offlineMode);
        // Online random PvP starts matchmaking here as well as from OnJoinedLobby.
        if (!PhotonNetwork.offlineMode && GameManager.CurrGame.Type == GameType.MULTIPLAYER)
        {
            if(((PvP)GameManager.CurrGame).Mode == PvP.ModeType.Random)
            {
                Debug.Log("@AutoMatchmaching");
                AutoMatchmaching();
            }
        }
        if (PhotonNetwork.offlineMode)
        {
            Debug.Log("@OnConnectedToMaster: Offline");
            // Offline, a room with no custom properties is created for up to 4 players.
            CreateRoom(null, null, null, 4);
        }
    }

    public override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        Debug.Log("@OnDisconnectedFromPhoton() was called by PUN");
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Debug.Log("@OnPhotonRandomJoinFailed() was called by PUN");
        // The room list is read only to log its length.
        var info = PhotonNetwork.GetRoomList();
        Debug.Log("info: " + info.Length);
        Hashtable hash = new Hashtable();
        hash.Add(RoomProperty.Random, true);
        hash.Add(RoomProperty.Rules, GameRulesController.GetCurrentGameRules()._rulesType.ToString());
        // Both keys are listed for the lobby, so later JoinRandomRoom calls with the same
        // properties can find this two-player room.
        CreateRoom(hash, new string[] { RoomProperty.Random, RoomProperty.Rules }, null, 2);
    }
    public void CreateRoom(Hashtable properties = null, string[] lobbyProperties = null, TypedLobby lobby = null, int maxPlayers = 2)
    {
        // The cast to byte keeps the low 8 bits, so 258 becomes 2.
        RoomOptions options = new RoomOptions() { MaxPlayers = (byte)maxPlayers, CustomRoomProperties = properties,  CustomRoomPropertiesForLobby = lobbyProperties };
        // The room is named after the player's profile name.
        PhotonNetwork.CreateRoom(ProfileManager.GetCurrentProfile().GetPlayerName(), options, lobby);
    }

    public void JoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }
    public override void OnJoinedRoom()
    {
        Debug.Log("@OnJoinedRoom() was called by PUN");
        base.OnJoinedRoom();
        Debug.Log("@OnJoinedRoom() called by PUN. Now this client is in a room.\nFrom here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        // Only a client that finds itself alone in the room calls LoadLevel. Later joiners rely on
        // scene sync.
        if (PhotonNetwork.room.PlayerCount == 1)
        {
            Debug.Log("We load the 'Room for 1'");
            PhotonNetwork.LoadLevel(SceneNames.Game.ToString());

        }
    }

    public override void OnPhotonMaxCccuReached()
    {
        Debug.Log("@OnPhotonMaxCccuReached");
        base.OnPhotonMaxCccuReached();
        // The popup's confirm action runs the error callback that Connect stored.
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.ERROR, UIStrings.NO_MORE_CCU, _onError, null, true);
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("@OnPhotonMaxCccuReached");
        base.OnFailedToConnectToPhoton(cause);
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.NO_CONNECTION, UIStrings.NO_CONNECTION_MESSAGE, _onError, null, true);
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("@OnConnectionFail");
        base.OnConnectionFail(cause);
        // The loading screen is hidden before either popup.
        Loader.HideLoadingScr(0.5f);
        // A CCU-limit disconnect gets the same popup as OnPhotonMaxCccuReached, and every other
        // cause gets the no-connection message.
        if (cause == DisconnectCause.MaxCcuReached)
        {
            Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.ERROR, UIStrings.NO_MORE_CCU, _onError, null, true);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.NO_CONNECTION, UIStrings.NO_CONNECTION_MESSAGE, _onError, null, true);
        }
    }



    #endregion



}
