/*
 * Friends screen with two tabs: a friend list fetched from PlayFab and a room list read from
 * Photon. RefreshFriendList asks PlayFabManager for friends, and OnGetFriendList rebuilds one
 * clickable row per friend. RefreshRoomList passes the room list Photon currently reports to
 * OnGetFriendRoomList, which keeps a room only if its "rl" property names the current rules type
 * and its "~"-joined "fl" property contains the player's name. Creating a room runs CreateRoom,
 * MainMenu.OnStartGame, OnCreateRoom, Connect and then OnConnect, which writes those two
 * properties from the current friend rows.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrFriends : ScrTab
{
    private List<FriendItem> _friendItems;
    private List<RoomItem> _roomItems;

    [SerializeField]
    private GameObject _friendItemPrefab;
    [SerializeField]
    private GameObject _roomItemPrefab;
    [SerializeField]
    private TMPro.TextMeshProUGUI _friendListTip;
    [SerializeField]
    private TMPro.TextMeshProUGUI _roomListTip;
    [SerializeField]
    private Button _rightBtn;
    [SerializeField]
    private Button _refreshBtn; 

    /// <summary>
    /// Set by OnRoomClick and read later by JoinRoom, which is passed to OnStartGame as a callback.
    /// </summary>
    private RoomInfo _currRoomInfo;
    #region ScrTab interface

    public override void Show()
    {
        base.Show();

        // Both tips start hidden. Each one becomes visible only after its list has been rebuilt
        // and found empty.
        _friendListTip.gameObject.SetActive(false);
        _roomListTip.gameObject.SetActive(false);

        _friendListTip.text = UIStrings.ADD_FRIENDS;
        _roomListTip.text = UIStrings.CREATE_ROOM;

        // Every toggle is cleared first, so the friend list toggle is the only one left on and the
        // group is notified of it.
        ActivateTab(TabType.FRIENDLIST);
        _toggleGroup.SetAllTogglesOff();

        Toggle toggle = GetTabByType(TabType.FRIENDLIST).Toggle;
        toggle.isOn = true;
        _toggleGroup.NotifyToggleOn(toggle);
    }

    #endregion

    #region Handlers

    public void RefreshFriendList()
    {
        // On success, OnGetFriendList hides the indicator. On failure, OnError shows the PlayFab
        // error popup with OnBack as its callback.
        Loader.ShowLoadingIndicator();
        Singleton<PlayFabManager>.Instance.GetFriendList(OnGetFriendList, OnError);
    }

    void OnError(PlayFab.PlayFabError error)
    {
        Singleton<PopUpManager>.Instance.ShowPlayFabError(error, OnBack);
    }

    public void RefreshRoomList()
    {
        Debug.Log("@RefreshRoomList");

        Loader.ShowLoadingIndicator();
        // GetRoomList returns the array directly, so the rows are rebuilt in this same call
        // without waiting for a request.
        OnGetFriendRoomList(PhotonNetwork.GetRoomList());
    }

    public void OnGetFriendList(PlayFab.ClientModels.GetFriendsListResult result)
    { 
        if (_friendItems == null)
        {
            _friendItems = new List<FriendItem>();
        }

        // Old rows are destroyed back to front with DestroyImmediate, so they leave the scroll
        // content at once, before the new rows are instantiated into it.
        if (_friendItems.Count > 0)
        {
            for (var i = _friendItems.Count - 1; i >= 0; i--)
                GameObject.DestroyImmediate(_friendItems[i].gameObject);

            _friendItems.Clear();
        }

        for (int i = 0; i < result.Friends.Count; i++)
        {
            GameObject go = Instantiate(_friendItemPrefab, GetTabByType(TabType.FRIENDLIST).Content.GetComponent<ScrollRect>().content);
            {
                // Each iteration gets its own copy of the counter for the lambda to capture.
                // Capturing i would leave every row using its final value, result.Friends.Count,
                // which is past the last friend.
                int index = i;
                go.GetComponent<Button>().onClick.AddListener(delegate { OnFriendClick(result.Friends[index]); });
            }

            FriendItem item = go.GetComponent<FriendItem>();
            _friendItems.Add(item);

            // Each row gets OnRemoveFriend as the callback it calls to remove that friend.
            item.Init(result.Friends[i], OnRemoveFriend);
        }

        // The tip shows only when the friend list came back empty.
        _friendListTip.gameObject.SetActive(result.Friends.Count == 0);
        Loader.HideLoadingIndicator();
    }

    public void OnGetFriendRoomList(RoomInfo[] roomInfo)
    {
        Debug.Log("OnGetFriendRoomList: " + roomInfo.Length);
        if (_roomItems == null)
        {
            _roomItems = new List<RoomItem>();
        }

        if (_roomItems.Count > 0)
        {
            for (var i = _roomItems.Count - 1; i >= 0; i--)
                GameObject.DestroyImmediate(_roomItems[i].gameObject);

            _roomItems.Clear();
        }

        for (int i = 0; i < roomInfo.Length; i++)
        {
            // These are the two custom properties that OnConnect writes. Example: "fl" =
            // "alpha~beta" splits into ["alpha","beta"], and a player named "BETA" matches because
            // the comparison ignores case; the room is listed only if "rl" also equals the current
            // rules type name.
            string joinedIds = roomInfo[i].CustomProperties["fl"].ToString();
            string roomType = roomInfo[i].CustomProperties["rl"].ToString();
            string[] separateIds = joinedIds.Split('~');
            List<string> ids = separateIds.ToList();
            if (GameRulesController.GetCurrentGameRules()._rulesType.ToString() == roomType)
            {
                if (ids.Any(x => x.Equals(ProfileManager.GetCurrentProfile().GetPlayerName(), System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    GameObject go = Instantiate(_roomItemPrefab, GetTabByType(TabType.ROOMLIST).Content.GetComponent<ScrollRect>().content);
                    {
                        int index = i;
                        // Same per-iteration copy as in the friend rows, so each row's listener
                        // opens its own room.
                        go.GetComponent<Button>().onClick.AddListener(delegate { OnRoomClick(roomInfo[index]); });
                    }

                    RoomItem item = go.GetComponent<RoomItem>();
                    _roomItems.Add(item);

                    item.Init(roomInfo[i]);
                }
            }
        }

        // The tip shows when no room row is listed, also when every room was filtered out.
        _roomListTip.gameObject.SetActive(_roomItems.Count == 0);
        // This reads the friend rows from the last OnGetFriendList. With none, the tip switches to
        // UIStrings.NO_FRIENDS.
        _roomListTip.text = _friendItems.Count > 0 ? UIStrings.CREATE_ROOM : UIStrings.NO_FRIENDS;
        Loader.HideLoadingIndicator();
    }

    public void OnAddButtonClick()
    {
        // On the room tab this button creates a room. On any other tab besides the friend list it
        // does nothing.
        switch (_currentTab)
        {
            case TabType.FRIENDLIST:
                {
                    // The cap counts the rows built by the last OnGetFriendList. Once there are
                    // five, an info popup replaces the add popup.
                    int maxFriends = 5;
                    if (_friendItems.Count >= maxFriends)
                    {
                        Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.SORRY, UIStrings.NO_MORE_FRIENDS, null);
                    }
                    else
                    {
                        Singleton<PopUpManager>.Instance.ShowAddPopup(OnAddFriend);
                    }
                    break;
                }
            case TabType.ROOMLIST:
                {
                    CreateRoom();
                    break;
                }
        }
    }

    public void OnAddFriend(string name)
    {
        Loader.ShowLoadingIndicator();
        // The player's own name is rejected before any request is made, compared ignoring case, so
        // "Me" and "me" both match.
        if (name.Equals(ProfileManager.GetCurrentProfile().GetPlayerName(), System.StringComparison.InvariantCultureIgnoreCase))
        {
            // ShowInfo hides the loading indicator shown above.
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.SORRY, UIStrings.CANT_ADD_YOURSELF, null);
            return;
        }

        // Only a success callback is passed here. On success the whole list is reloaded through
        // RefreshFriendList.
        Singleton<PlayFabManager>.Instance.AddFriend(name, OnAddFriendSuccess);
    }

    public void OnRemoveFriend(string friendId)
    {
        Loader.ShowLoadingIndicator();
        // A friend row calls this through the callback given in OnGetFriendList. On success the
        // whole list is reloaded.
        Singleton<PlayFabManager>.Instance.RemoveFriend(friendId, OnRemoveFriendSuccess);
    }

    public void OnFriendClick(PlayFab.ClientModels.FriendInfo info)
    {
        Singleton<PopUpManager>.Instance.ShowPlayerInfoPopup(info.Username, info.FriendPlayFabId);
    }

    public void OnRefreshClick()
    {
        RefreshRoomList();
    }

    public void OnRoomClick(RoomInfo info)
    {
        Debug.Log("@OnRoomClick");
        // The room is stored because the join happens later: OnStartGame receives JoinRoom, which
        // reads this field.
        _currRoomInfo = info;
        ((MainMenu)_menu).OnStartGame(new PvP(PvP.ModeType.Friend), JoinRoom);
    }

    public void JoinRoom()
    {
        PhotonNetworkManager.Instance.JoinRoom(_currRoomInfo.Name);
    }

    public void OnAddFriendSuccess(PlayFab.ClientModels.AddFriendResult result)
    {
        Debug.Log("@OnAddFriendSuccess: " + result.Created);
        RefreshFriendList();
    }

    public void OnRemoveFriendSuccess(PlayFab.ClientModels.RemoveFriendResult result)
    {
        Debug.Log("@OnRemoveFriendSuccess: true");
        RefreshFriendList();
    }
    #endregion
    #region Toggle Buttons Events 

    public void OnFriendListClick(bool selected)
    {
        // On the friend tab the refresh button is hidden and the right button is always usable. On
        // the room tab both depend on having at least one friend row.
        _refreshBtn.gameObject.SetActive(false);
        _rightBtn.interactable = true;

        OnClickTab(selected, TabType.FRIENDLIST, RefreshFriendList);
    }

    public void OnRoomListClick(bool selected)
    {
        // This reads _friendItems, so the friend list must be loaded before this toggle is used.
        _refreshBtn.gameObject.SetActive(_friendItems.Count > 0);
        _rightBtn.interactable = _friendItems.Count > 0;

        OnClickTab(selected, TabType.ROOMLIST, RefreshRoomList);
    }

    #endregion

    public override bool OnlyConnected()
    {
        return true;
    }

    public override bool OnlyLoggedIn()
    {
        return true;
    }

    public override bool ShowTopPanel()
    {
        return false;
    }

    public void CreateRoom()
    {
        ((MainMenu)_menu).OnStartGame(new PvP(PvP.ModeType.Friend), OnCreateRoom);
    }

    public void OnCreateRoom()
    {
        PhotonNetworkManager.Instance.Connect(OnConnect, OnBack);
    }

    public void OnConnect()
    {
        // Friend names are collected from the current rows. Example: rows "alpha" and "beta" give
        // "alpha~beta"; with no rows, "fl" stays an empty string.
        string [] ids = new string[_friendItems.Count];
        for (int i = 0; i < _friendItems.Count; i++)
        {
            ids[i] = _friendItems[i].GetFriendName();
            Debug.Log(ids[i]);
        }

        string friends = string.Empty;
        if(ids.Length > 0)
        {
            friends =  string.Join("~", ids);
        }

        Hashtable customProps = new Hashtable()
        {
            {"fl", friends },
            {"rl", GameRulesController.GetCurrentGameRules()._rulesType.ToString() }
        };

        // The same two keys that the room-list filter reads are also passed as the key list in the
        // second argument.
        PhotonNetworkManager.Instance.CreateRoom(customProps, new string[] { "fl", "rl" }, null, 4);
    }

    public override void OnBack()
    {
        base.OnBack();
        _menu.ShowScr(ScrType.MultiPlayer);
        _currentTab = TabType.NONE;
    }
}
