/*
 * Wraps the PlayFab client API for the game as a singleton. It covers login and registration,
 * building the player profile after login, currency, store, inventory, statistics, leaderboards,
 * friends, purchase receipts and Cloud Script calls. Every login path ends in OnLoginSuccess,
 * which calls the private GetPlayerInfo; that result may first force-link the Android device and
 * fetch again, then builds a Profile for ProfileManager, may request quests, and finally fires
 * OnGetPlayerInfoSuccessCallback once. Many requests store their caller's callback in a shared
 * field, some of which are cleared after one use, so overlapping calls that use the same field
 * replace each other's callback. Errors go either to OnErrorShared, which prefers the stored
 * _errorCallback, or straight to PopUpManager's ShowPlayFabError.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using UnityEngine;
using System.Linq;

public class PlayFabManager : Singleton<PlayFabManager>
{
    //DELEGATES
    public ProjectDelegates.PlayFabRegisterCallback OnRegisterCompletedCallback;
    /// <summary>
    /// Set on each GetStoreItems call and invoked by OnGetStoreItemsSuccess with the store list; it
    /// is never cleared.
    /// </summary>
    public ProjectDelegates.PlayFabGetStoreCallback OnGetStoreItemsCallback;
    /// <summary>
    /// Kept from the last AddVirtualCurrency call and never cleared, so it also receives later
    /// failures until another AddVirtualCurrency call replaces it.
    /// </summary>
    public ProjectDelegates.PlayFabErrorCallback OnAddCurrencyErrorCallback;
    /// <summary>
    /// Set by every login method and by the public GetPlayerInfo; GetPlayerInfoCallback runs it
    /// once, after the profile is built and any quest request has finished, then clears it.
    /// </summary>
    public Action OnGetPlayerInfoSuccessCallback;
    /// <summary>
    /// One-shot target for the "messageValue" string returned by the version Cloud Script;
    /// ExecuteValidation clears it after the call.
    /// </summary>
    public ProjectDelegates.PlayFabValidateExecuteCallback OnValidateExecuteCallback;
    /// <summary>
    /// Assigned from outside this class; OnDataSyncSuccess runs it once and clears it before saving
    /// the profile.
    /// </summary>
    public ProjectDelegates.PlayFabSyncDataCallback OnSyncDataCallback;
    /// <summary>
    /// Both leaderboard requests store their callback here and both result handlers call it with
    /// the entries and the next reset time; it is never cleared.
    /// </summary>
    public ProjectDelegates.PlayFabLeaderboardCallback OnLeaderboardLoadedCallback;
    public ProjectDelegates.PlayFabCatalogListCallback OnCatalogLoadedCallback;
    public ProjectDelegates.PlayFabItemBuyCallback OnBuyItemSuccessCallback;
    /// <summary>
    /// Assigned from outside this class; OnAddVirtualCurrencySuccess calls it on every success and
    /// leaves it set.
    /// </summary>
    public ProjectDelegates.AddVirtualCurrencyCallback OnAddVirtualCurrencySuccessCallback;
    //
    string playfabSessionTicket = string.Empty;
    /// <summary>
    /// One-shot error target that OnErrorShared calls and then clears. LoginWithDeviceID,
    /// CreateNewUser, AddUsernamePassword and GetStoreItems set it; when it is null, OnErrorShared
    /// shows the error popup instead.
    /// </summary>
    private Action<PlayFabError> _errorCallback;
    /// <summary>
    /// Set by LinkAndroidDevice; the link success handlers call it once and then clear it.
    /// </summary>
    private Action _OnLinkSuccessCallback;
    [SerializeField]
    private string playFabGameID;
    private List<CatalogItem> catalogItems;

    /// <summary>
    /// Protected, so code outside the class and its subclasses cannot construct it with new.
    /// </summary>
    protected PlayFabManager()
    {
    }

    void Awake()
    {
        // Runs before the login methods use playFabGameID, so requests carry the title id that is
        // configured in PlayFabSettings.
        playFabGameID = PlayFabSettings.TitleId;
    }

    #region LOGIN
    public void UnlinkAndroidDevice(Action<UnlinkAndroidDeviceIDResult> OnSuccess, Action<PlayFabError> OnError)
    {
        // Unlinks the same device id that the login and link calls send, so it refers to the
        // account this device is linked to.
        var request = new UnlinkAndroidDeviceIDRequest
        {
            AndroidDeviceId = this.GetDeviceID(),
        };
        PlayFabClientAPI.UnlinkAndroidDeviceID(request, OnSuccess, OnError);
    }

    private string GetDeviceID()
    {
        // Every device-id request in the class goes through this method, so all of them use the
        // Android id.
        return GetAndroidID();
    }
    private string GetAndroidID()
    {
        string android_ID = string.Empty;
        // Reaches Settings.Secure through Unity's Java bridge: it takes the current activity, gets
        // its content resolver, and reads the "android_id" setting from it. This depends on the
        // Android runtime.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        android_ID = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return android_ID;
    }

    public void LoginWithDeviceID(Action OnGetPlayerInfo, Action<PlayFabError> OnError)
    {
        // Only this login path stores its error callback for OnErrorShared. Failures of the login
        // itself and of the follow-up profile fetch both reach it, once.
        this._errorCallback = OnError;
        LoginWithAndroid(OnGetPlayerInfo);
    }

    private void LoginWithAndroid(Action OnGetPlayerInfo)
    {
        this.OnGetPlayerInfoSuccessCallback = OnGetPlayerInfo;
        // PlayFabSettings.TitleId is set before the request is sent, so the client API and the
        // request body use the same title id.
        PlayFabSettings.TitleId = this.playFabGameID;
        PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest
        {
            TitleId = this.playFabGameID,
            CreateAccount = true,
            AndroidDeviceId = this.GetDeviceID(),
            AndroidDevice = SystemInfo.deviceModel,
            OS = SystemInfo.operatingSystem,
        }, new Action<LoginResult>(this.OnLoginSuccess), new Action<PlayFabError>(this.OnErrorShared));
    }

    public void LoginWithPlayFab(string username, string password, Action OnGetPlayerInfo, Action<PlayFabError> OnError)
    {
        this.OnGetPlayerInfoSuccessCallback = OnGetPlayerInfo;
        PlayFabSettings.TitleId = this.playFabGameID;
        // OnError receives only login failures. If the profile fetch that follows OnLoginSuccess
        // fails, it goes through OnErrorShared, which uses whatever _errorCallback holds at that
        // time or shows the popup.
        PlayFabClientAPI.LoginWithPlayFab(new LoginWithPlayFabRequest
        {
            Username = username,
            Password = password,
            TitleId = this.playFabGameID
        }, new Action<LoginResult>(this.OnLoginSuccess), OnError, null, null);
    }
    public void LoginWithEmail(string email, string password, Action OnGetPlayerInfo, Action<PlayFabError> OnError)
    {
        Debug.Log("@Login with e-mail");
        this.OnGetPlayerInfoSuccessCallback = OnGetPlayerInfo;
        PlayFabSettings.TitleId = this.playFabGameID;
        PlayFabClientAPI.LoginWithEmailAddress(new LoginWithEmailAddressRequest
        {
            Email = email,
            Password = password,
            TitleId = this.playFabGameID
        }, new Action<LoginResult> (this.OnLoginSuccess), OnError, null, null);
    }
    public void LoginWithFacebook(string token, Action OnGetPlayerInfo, Action<PlayFabError> OnError, bool createAccount = false)
    {
        this.OnGetPlayerInfoSuccessCallback = OnGetPlayerInfo;
        // Unlike the other login methods, this one reads PlayFabSettings.TitleId directly and does
        // not write playFabGameID back first. With createAccount left false, a token that is not
        // linked to an account fails instead of registering.
        PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest
        {
            AccessToken = token,
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = createAccount
        }, OnLoginSuccess, OnError, null, null);
    }


    public void CreateNewUser(string username, string password, string email, ProjectDelegates.PlayFabRegisterCallback callback, Action<PlayFabError> OnError)
    {
        this.OnRegisterCompletedCallback = callback;
        this._errorCallback = OnError;
        PlayFabSettings.TitleId = this.playFabGameID;
        RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest();
        request.Username = username;
        request.DisplayName = username;
        request.Password = password;
        // Only null counts as "no email". An empty string takes the else branch and makes both
        // username and email required, with the empty email sent.
        if (email == null)
        {
            request.RequireBothUsernameAndEmail = false;
        }
        else
        {
            request.RequireBothUsernameAndEmail = true;
            request.Email = email;
        }
        request.TitleId = playFabGameID;
        // Success goes to OnRegisterSuccess, which does not fetch the profile. Failure goes to
        // OnErrorShared, which calls the OnError stored above once.
        PlayFabClientAPI.RegisterPlayFabUser(request, new Action<RegisterPlayFabUserResult>(this.OnRegisterSuccess), new Action<PlayFabError>(this.OnErrorShared));
    }

    public void AddUsernamePassword(string username, string password, string email, ProjectDelegates.PlayFabRegisterCallback callback, Action<PlayFabError> OnError)
    {
        this.OnRegisterCompletedCallback = callback;
        this._errorCallback = OnError;
        PlayFabSettings.TitleId = this.playFabGameID;
        // Adds credentials to the account that is already logged in. A failure is shown through
        // the PopUpManager popup, and the stored OnError stays in _errorCallback until a later
        // error passes through OnErrorShared.
        PlayFabClientAPI.AddUsernamePassword(new AddUsernamePasswordRequest
        {
            Username = username,
            Password = password,
            Email = email
        }, new Action<AddUsernamePasswordResult>(this.OnAddUsernamePasswordSuccess), Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void WritePlayerEvent(string eventName, Dictionary<string, object> body, Action<WriteEventResponse> OnSuccess = null) {
        // Does nothing and never calls OnSuccess when there is no PlayFab session.
        if (!IsClientLoggedIn())
            return;

        WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest();
        request.EventName = eventName;
        // This adds a key to the caller's own dictionary. Dictionary.Add throws if the body
        // already holds a "DeviceID" key, and calling twice with the same dictionary hits that
        // case.
        body.Add("DeviceID", GetDeviceID());
        request.Body = body;
        // The timestamp is Loader.Instance.CurrTime plus the seconds since the app started. For
        // example, a CurrTime of 12:00:00 with 90.5 s elapsed gives 12:01:30.5.
        request.Timestamp = Loader.Instance.CurrTime + TimeSpan.FromSeconds(Time.realtimeSinceStartup);
        PlayFabClientAPI.WritePlayerEvent(request, OnSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void OnAddUsernamePasswordSuccess(AddUsernamePasswordResult result) 
    {
        Debug.Log("@OnAddUsernamePasswordSuccess");
        // The returned username is appended to the current profile before the register callback
        // runs, so the callback already sees it.
        ProfileManager.GetCurrentProfile().AppendUsername(result.Username);
        if (this.OnRegisterCompletedCallback != null)
        {
            this.OnRegisterCompletedCallback();
            this.OnRegisterCompletedCallback = null;
        }
    }

    private void OnRegisterSuccess(RegisterPlayFabUserResult result)
    {
        // The callback is cleared after it fires, so a later success cannot run a stale callback
        // twice.
        this.playfabSessionTicket = result.SessionTicket;
        if (this.OnRegisterCompletedCallback != null)
        {
            this.OnRegisterCompletedCallback();
            this.OnRegisterCompletedCallback = null;
        }
    }

    public void LinkAndroidDevice(Action callback)
    {
        this._OnLinkSuccessCallback = callback;
        LinkAndroidDeviceIDRequest request = new LinkAndroidDeviceIDRequest
        {
            AndroidDeviceId = this.GetDeviceID(),
            ForceLink = true
        };
        // Failures only show the popup; the stored link callback is kept and will not run.
        PlayFabClientAPI.LinkAndroidDeviceID(request, OnLinkAndroidDeviceSuccess, (error) =>
        {
            Singleton<PopUpManager>.Instance.ShowPlayFabError(error);
        });
    }

    private void OnLinkAndroidDeviceSuccess(LinkAndroidDeviceIDResult result)
    {
        if (_OnLinkSuccessCallback != null)
        {
            this._OnLinkSuccessCallback();
            this._OnLinkSuccessCallback = null;
        }
    }

    public void LinkIOSDevice(Action callback)
    {
    }

    private void OnLinkIOSDeviceSuccess(LinkIOSDeviceIDResult result)
    {
        // Mirrors OnLinkAndroidDeviceSuccess and uses the same shared _OnLinkSuccessCallback slot.
        if (_OnLinkSuccessCallback != null)
        {
            this._OnLinkSuccessCallback();
            this._OnLinkSuccessCallback = null;
        }
    }

    private void OnLoginSuccess(LoginResult result) {
        Debug.Log("@OnLoginSuccess");
        // Every login path comes here, so a successful login always continues into the
        // combined-info fetch. The caller's OnGetPlayerInfo runs only after the profile is built.
        this.playfabSessionTicket = result.SessionTicket;
        this.GetPlayerInfo();
    }

    public void AddVirtualCurrency(string currency, int amount, ProjectDelegates.PlayFabErrorCallback OnError)
    {
        this.OnAddCurrencyErrorCallback = OnError;
        var request = new AddUserVirtualCurrencyRequest
        {
            VirtualCurrency = currency,
            Amount = amount
        };
        // Failures go to OnAddVirtualCurrencyError, not to OnErrorShared, so _errorCallback is not
        // consumed by this request.
        PlayFabClientAPI.AddUserVirtualCurrency(request, OnAddVirtualCurrencySuccess, OnAddVirtualCurrencyError);
    }

    private void OnAddVirtualCurrencySuccess(ModifyUserVirtualCurrencyResult result)
    {
        if (OnAddVirtualCurrencySuccessCallback != null) {
            // Runs before the balance change is logged, on every success, without being cleared.
            OnAddVirtualCurrencySuccessCallback();
        }
        Debug.Log("Balance change: " + result.BalanceChange);
    }

    private void OnAddVirtualCurrencyError(PlayFabError error)
    {
        if (this.OnAddCurrencyErrorCallback != null)
        {
            this.OnAddCurrencyErrorCallback(error);
        }
        Debug.Log(error.GenerateErrorReport());
    }

    public void SubstractVirtualCurrency(string currency, int amount, Action<ModifyUserVirtualCurrencyResult> OnSubstractVirtualCurrencySuccess, Action<PlayFabError> OnError) {
        // The loading indicator is shown here but not hidden in this class, so the success and
        // error callbacks passed in handle the rest of the UI.
        Loader.ShowLoadingIndicator();
        var request = new SubtractUserVirtualCurrencyRequest
        {
            VirtualCurrency = currency,
            Amount = amount
        };
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, OnSubstractVirtualCurrencySuccess, OnError);
    }

    //GET USER INFO
    public void GetPlayerInfo(Action OnGetPlayerInfoSuccess) 
    {
        Loader.ShowLoadingIndicator();
        this.OnGetPlayerInfoSuccessCallback = OnGetPlayerInfoSuccess;

        // The flag is compared with Boolean.TrueString ("True"). Any other stored value, or a
        // missing key, skips the subtraction and fetches the profile directly.
        if ( PlayerPrefs.HasKey("SUBSTRACT_LIFE") && PlayerPrefs.GetString("SUBSTRACT_LIFE") == Boolean.TrueString)
        {
            Debug.LogWarning("SUBSTRACT_LIFE");
            // Subtracts one unit of "LS" before the profile is fetched, so the fetched balance
            // already includes the deduction. A failure goes to OnErrorShared and no profile fetch
            // follows.
            Singleton<PlayFabManager>.Instance.SubstractVirtualCurrency("LS", 1, (result) =>
            {
                OnSubstractVirtualCurrencySuccess(result);
            },
            (error) => {
                OnErrorShared(error);
            });
        }
        else {
            this.GetPlayerInfo();
        }
    }

    private void OnSubstractVirtualCurrencySuccess(ModifyUserVirtualCurrencyResult result) {
        // The flag is cleared only after the server confirms the subtraction, so a failed
        // subtraction leaves it set and the next call tries again.
        PlayerPrefs.SetString("SUBSTRACT_LIFE", Boolean.FalseString);
        this.GetPlayerInfo();
    }

    private void GetPlayerInfo() {
        Debug.Log("Get player info");
        // Requests every section that OnGetPlayerInfoSuccess reads: account info for the device
        // check and username, inventory, currencies and recharge times, read-only data, statistics
        // and profile.
        var request = new GetPlayerCombinedInfoRequest
        {
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserAccountInfo = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
                GetUserData = true,
                GetUserReadOnlyData = true,
                GetTitleData = true,
                GetPlayerStatistics = true,
                GetPlayerProfile = true,
            
            }
        };
        PlayFabClientAPI.GetPlayerCombinedInfo(request, OnGetPlayerInfoSuccess , OnErrorShared);
    }

    private void OnGetPlayerInfoSuccess(GetPlayerCombinedInfoResult result)
    {
        Debug.Log("@OnGetPlayerInfoSuccess");

        var infoResultPayload = result.InfoResultPayload; 
		// When no Android device is linked, or a different one is, the device is force-linked and
		// the private GetPlayerInfo is passed as the link callback. The whole fetch then runs
		// again, and on that second pass the ids match and the profile is built.
		if (infoResultPayload.AccountInfo.AndroidDeviceInfo == null || (infoResultPayload.AccountInfo.AndroidDeviceInfo.AndroidDeviceId != this.GetDeviceID())  )
		{
            Debug.Log("@LinkAndroidDevice");
            this.LinkAndroidDevice(GetPlayerInfo);
			return;
		}

        var readOnlyData = infoResultPayload.UserReadOnlyData;
        CampaignObject currCampaignData = null;
        // Each optional read-only key stays null when it is absent. Null quests or reward data
        // later triggers the AddQuest request.
        if (readOnlyData.ContainsKey("CURRENT_CAMPAIGN"))
        {
            currCampaignData = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<CampaignObject>(readOnlyData["CURRENT_CAMPAIGN"].Value);
            Debug.Log(currCampaignData);
        }
        else {
            Debug.Log("[There is no campaign data!]");
        }

        List<Quest> currQuests = null;
        if (readOnlyData.ContainsKey("CURRENT_QUESTS"))
        {
            currQuests = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<List<Quest>>(readOnlyData["CURRENT_QUESTS"].Value);
        }
        else
        {
            Debug.Log("[There is no quests data!]");
        }
        QuestsReward currQuestsReward = null;
        if (readOnlyData.ContainsKey("CURRENT_QUESTS_REWARD"))
        {
            currQuestsReward = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<QuestsReward>(readOnlyData["CURRENT_QUESTS_REWARD"].Value);
        }
        else
        {
            Debug.Log("[There is no reward data!]");
        }

        //Statistics
        int exp = infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "EXP") == null ? 0 : infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "EXP").Value;
        int nWon = infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "WON") == null ? 0 : infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "WON").Value;
        int nStreak  = infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "WInStreak") == null ? 0 : infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "WInStreak").Value;
        int nMatches = infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "MATCHES") == null ? 0 : infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "MATCHES").Value;
        int adViewed = infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "Ads Viewed") == null ? 0 : infoResultPayload.PlayerStatistics.Find(x => x.StatisticName == "Ads Viewed").Value;
        ProfileStatistics statistics = new ProfileStatistics(nWon, nMatches, nStreak);

        Debug.Log("Player profile: " + result.InfoResultPayload.PlayerProfile);
        // Missing profile or account fields become empty strings, so the Profile constructor never
        // receives null ids or names.
        string playerID = infoResultPayload.PlayerProfile != null && infoResultPayload.PlayerProfile.PlayerId != null ? infoResultPayload.PlayerProfile.PlayerId : string.Empty;
        string displayName = infoResultPayload.PlayerProfile != null && infoResultPayload.PlayerProfile.DisplayName != null ? infoResultPayload.PlayerProfile.DisplayName : string.Empty;
        string username = infoResultPayload.AccountInfo != null && infoResultPayload.AccountInfo.Username != null ? infoResultPayload.AccountInfo.Username : string.Empty;
        // Facebook counts as linked whenever FacebookInfo is present, whatever it contains.
        bool fbLinked = infoResultPayload.AccountInfo.FacebookInfo != null;

        VirtualCurrencyRechargeTime timer;
        // Ads
        infoResultPayload.UserVirtualCurrencyRechargeTimes.TryGetValue("AD", out timer);
        Currency ads = new Currency(infoResultPayload.UserVirtualCurrency["AD"], timer.RechargeTime, timer.RechargeMax);
        // Life
        infoResultPayload.UserVirtualCurrencyRechargeTimes.TryGetValue("LS", out timer);
        Currency life = new Currency(infoResultPayload.UserVirtualCurrency["LS"], timer.RechargeTime, timer.RechargeMax);
        // Rank
        int rank = infoResultPayload.UserVirtualCurrency["LR"];
        // Campaign stats
        infoResultPayload.UserVirtualCurrencyRechargeTimes.TryGetValue("CN", out timer);
        Currency campaigStats = new Currency(infoResultPayload.UserVirtualCurrency["CN"], timer.RechargeTime, timer.RechargeMax);
        // Stat Points
        infoResultPayload.UserVirtualCurrencyRechargeTimes.TryGetValue("CS", out timer);
        Currency skillPoints = new Currency(infoResultPayload.UserVirtualCurrency["CS"], timer.RechargeTime, timer.RechargeMax);

        //Create profile
        Profile newProfile = new Profile(
            playerID, 
            displayName,
            username, 
            exp, 
            statistics, 
            adViewed, 
            currQuests, 
            currQuestsReward, 
            (uint)infoResultPayload.UserVirtualCurrency["SC"],
            (uint)infoResultPayload.UserVirtualCurrency["GC"],
            skillPoints,
            life,
            (uint)rank,
            ads,
            campaigStats,
            currCampaignData,
            fbLinked);

        List<ItemInstance> itemInstances = result.InfoResultPayload.UserInventory;
        foreach (ItemInstance item in itemInstances)
        {
            // Items are told apart by catalog version. An item in "CostumePresets" adds costume
            // progress and one in "DeckPresets" adds deck progress; items in other catalogs are
            // ignored.
            if (item.CatalogVersion == "CostumePresets")
            {
                // The item id is turned into a CostumePreset by the ToEnum extension, with Man00
                // passed as its default argument.
                CostumePreset preset = item.ItemId.ToEnum<CostumePreset>(CostumePreset.Man00);
                newProfile.AddCostumeProgress(preset);
            }

            if (item.CatalogVersion == "DeckPresets")
            {
                DeckPreset preset = item.ItemId.ToEnum<DeckPreset>(DeckPreset.Default);
                // Deck items start at Progress(1, 4) unless their custom data holds an
                // ITEM_PROGRESS JSON value, which then replaces it.
                Progress progress = new Progress(1, 4);
                if (item.CustomData != null && item.CustomData.ContainsKey("ITEM_PROGRESS"))
                {
                    progress = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<Progress>(item.CustomData["ITEM_PROGRESS"]);
                }
                newProfile.AddDeckProgress(preset, progress);
            }
        }

        // Three ways to restore the avatar, tried in order. First, an AVATAR_PRESET JSON
        // dictionary keyed by CostumePart names. Second, separate read-only keys named after each
        // part. Third, if neither is found, Man00 for every part.
        if (result.InfoResultPayload.UserReadOnlyData.ContainsKey("AVATAR_PRESET"))
        {
            Dictionary<string, string> presetDict = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<Dictionary<string, string>>(result.InfoResultPayload.UserReadOnlyData["AVATAR_PRESET"].Value);
            // Loops over every CostumePart value below CostumePart.Count. Parts that are missing
            // from the dictionary keep whatever the new Profile's avatar already holds.
            for (int i = 0; i < (int)CostumePart.Count; i++)
            {
                if (presetDict.ContainsKey(((CostumePart)i).ToString()))
                {
                    CostumePreset preset = presetDict[((CostumePart)i).ToString()].ToEnum<CostumePreset>(CostumePreset.Man00);
                    newProfile.Avatar.SetPresetFor((CostumePart)i, preset);
                }
            }
        }
        else
        {
            //FOR BACKWARD COMPATIBILITY
            bool avatarFound = false;
            for (int i = 0; i < (int)CostumePart.Count; i++)
            {
                if (result.InfoResultPayload.UserReadOnlyData.ContainsKey(((CostumePart)i).ToString()))
                {
                    CostumePreset preset = result.InfoResultPayload.UserReadOnlyData[((CostumePart)i).ToString()].Value.ToEnum<CostumePreset>(CostumePreset.Man00);
                    newProfile.Avatar.SetPresetFor((CostumePart)i, preset);
                    avatarFound = true;
                }
            }

            //FOR NEW PROFILE
            if (!avatarFound)
            {
                for (int i = 0; i < (int)CostumePart.Count; i++)
                    newProfile.Avatar.SetPresetFor((CostumePart)i, CostumePreset.Man00);
            }
        }
        if (result.InfoResultPayload.UserReadOnlyData.ContainsKey("DECK_PRESET"))
        {
            // DECK_PRESET is deserialized as a JSON value. Without this key, the profile keeps its
            // constructor's current deck.
            DeckPreset deckPreset = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<DeckPreset>(result.InfoResultPayload.UserReadOnlyData["DECK_PRESET"].Value);
            newProfile.SetCurrentDeck(deckPreset);
        }

        // The profile is registered before the quest request, and OnAddQuestSuccess later updates
        // the profile that ProfileManager.GetCurrentProfile returns.
        ProfileManager.CreateProfile(newProfile);

        // && binds tighter than ||. So quests are requested when quests or reward data is missing,
        // or when there are fewer quests than skillPoints.RechargeMax and skillPoints.Count is
        // above zero. For example, 2 quests with RechargeMax 3 and Count 1 make the request, while
        // Count 0 makes the caller's callback run at once.
        if (currQuests == null || currQuestsReward == null || currQuests.Count < skillPoints.RechargeMax && skillPoints.Count > 0)
        {
            // Failures of this request only show the popup, so the caller's get-player-info
            // callback does not run in that case.
            this.AddQuest((result => { // OnQuestAddSuccess
                this.OnAddQuestSuccess(result);
            }));
        }
        else
        {
            this.GetPlayerInfoCallback();
        }
    }

    private void OnAddQuestSuccess(ExecuteCloudScriptResult result) {
        // FunctionResult is cast to JsonObject, and the "quests" and "reward" values are turned
        // back into text with ToString before the project serializer deserializes them into typed
        // objects.
        var jsonRes = (JsonObject)result.FunctionResult;
        object questsValue;
        jsonRes.TryGetValue("quests", out questsValue);
        object rewardValue;
        jsonRes.TryGetValue("reward", out rewardValue);
        Debug.Log(questsValue);
        Debug.Log(rewardValue);

        List<Quest> currQuest = null;
        currQuest = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<List<Quest>>(questsValue.ToString());
        // The profile is updated only when the parsed quest list is non-null, and the reward only
        // when the server returned a non-null "reward".
        if (currQuest != null)
        {
            ProfileManager.GetCurrentProfile().UpdateQuests(currQuest);
        }

        if (rewardValue != null)
        {
            QuestsReward rewardQuest = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<QuestsReward>(rewardValue.ToString());
            ProfileManager.GetCurrentProfile().UpdateReward(rewardQuest);
        }

        // Both ways out of OnGetPlayerInfoSuccess end here, so the caller's callback fires exactly
        // once per successful fetch.
        this.GetPlayerInfoCallback();
    }

    private void GetPlayerInfoCallback() {
        if (this.OnGetPlayerInfoSuccessCallback != null)
        {
            // The field is cleared after the call, so a later profile fetch started without a new
            // callback runs nothing.
            this.OnGetPlayerInfoSuccessCallback();
            this.OnGetPlayerInfoSuccessCallback = null;
        }
    }
    #endregion
    #region PLAYER_STATISTICS
    public void UpdateUserDisplayName(string playerName, Action<UpdateUserTitleDisplayNameResult> OnUpdateDisplayNameSuccess, Action<PlayFabError> OnError)
    {
        var request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = playerName
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, OnUpdateDisplayNameSuccess, OnError);
    }

    public void GetLeaderboardAroundMe(string property, int maxResults, ProjectDelegates.PlayFabLeaderboardCallback OnLeaberboardLoaded, Action<PlayFabError> OnGetLeaderboardError)
    {
        // The leaderboard callback lives in a field shared with GetLeaderboardFromPosition. If
        // both requests are pending, both results go to the callback stored last.
        this.OnLeaderboardLoadedCallback = OnLeaberboardLoaded;
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest();
        request.StatisticName = property;
        request.MaxResultsCount = maxResults;
        // Profile constraints ask for avatar URLs and display names with each entry. UpdateAvatar
        // stores the avatar preset JSON in the avatar URL field.
        request.ProfileConstraints = new PlayerProfileViewConstraints();
        request.ProfileConstraints.ShowAvatarUrl = true;
        request.ProfileConstraints.ShowDisplayName = true;
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, new Action<GetLeaderboardAroundPlayerResult>(this.OnGetLeaderboardAroundMeResult), OnGetLeaderboardError);
    }
    public void GetLeaderboardFromPosition(string property, int maxResults, int startPosition, ProjectDelegates.PlayFabLeaderboardCallback OnLeaberboardLoaded, Action<PlayFabError> OnGetLeaderboardError)
    {
        this.OnLeaderboardLoadedCallback = OnLeaberboardLoaded;
        GetLeaderboardRequest request = new GetLeaderboardRequest();
        request.StatisticName = property;
        request.MaxResultsCount = maxResults;
        // StartPosition is passed through unchanged, so the caller chooses where the page of at
        // most maxResults entries begins.
        request.StartPosition = startPosition;
        request.ProfileConstraints = new PlayerProfileViewConstraints();
        request.ProfileConstraints.ShowAvatarUrl = true;
        request.ProfileConstraints.ShowDisplayName = true;
        PlayFabClientAPI.GetLeaderboard(request, new Action<GetLeaderboardResult>(this.OnGetLeaderboardFromPositionResult), OnGetLeaderboardError);
    }

    private void OnGetLeaderboardAroundMeResult(PlayFab.ClientModels.GetLeaderboardAroundPlayerResult result)
    {
        this.OnLeaderboardLoadedCallback(result.Leaderboard, result.NextReset);
    }

    private void OnGetLeaderboardFromPositionResult(PlayFab.ClientModels.GetLeaderboardResult result)
    {
        this.OnLeaderboardLoadedCallback(result.Leaderboard, result.NextReset);
    }
    #endregion
    #region VIRTUAL_CURRENCY
    public void BuyItemWithVirtualCurrency(string CatalogID, string itemID, string currencyKey, int price, string storeId, Action<PurchaseItemResult> OnBuySuccess)
    {
        Loader.ShowLoadingIndicator();
        Debug.Log("BuyItemWithVirtualCurrency: " +
            "itemID: " + itemID + ", " +
            "CurrencyKey: " + currencyKey + ", " +
            "Cost: " + price);
        // The caller's price and currency key are sent together with the catalog and store ids. A
        // failure shows the popup and OnBuySuccess does not run.
        PlayFabClientAPI.PurchaseItem(
            new PurchaseItemRequest()
            {
                CatalogVersion = CatalogID,
                ItemId = itemID,
                Price = price,
                VirtualCurrency = currencyKey,
                StoreId = storeId,
            },
            OnBuySuccess,
            Singleton<PopUpManager>.Instance.ShowPlayFabError
            );
    }
    #endregion
    #region INVENTORY
    public void ConsumeItem(string itemID, int consumeCount, Action<ConsumeItemResult> OnConsumeSuccess)
    {
        PlayFabClientAPI.ConsumeItem(
            new ConsumeItemRequest
            {
                ItemInstanceId = itemID,
                ConsumeCount = consumeCount
            }, OnConsumeSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }
    public void ConsumeItem(string itemInstanceID)
    {
        var request = new ConsumeItemRequest
        {
            ItemInstanceId = itemInstanceID,
            ConsumeCount = 1
        };

        // This overload consumes exactly one use and only logs the result; it has no caller
        // callback.
        PlayFabClientAPI.ConsumeItem(request, OnConsumeItemSuccess, OnConsumeItemError);
    }

    private void OnConsumeItemSuccess(ConsumeItemResult result)
    {
        Debug.Log("successfully consumed item");
    }

    private void OnConsumeItemError(PlayFabError error)
    {
        Debug.LogError("Error consuming item: " + error.Error + " " + error.ErrorMessage + " " + error.GenerateErrorReport());
    }
    #endregion
    #region DATA
    public void UpdateStatistics(int xp, int won, int matchCount, Action<UpdatePlayerStatisticsResult> OnUpdateSuccess, Action<PlayFabError> OnUpdateError)
    {
        var request = new UpdatePlayerStatisticsRequest();
        request.Statistics = new List<StatisticUpdate>();
        // The statistic names match the ones OnGetPlayerInfoSuccess reads back, so values written
        // here appear in the next profile build.
        request.Statistics.Add(new StatisticUpdate { StatisticName = "EXP", Value = xp });
        request.Statistics.Add(new StatisticUpdate { StatisticName = "WON", Value = won });
        request.Statistics.Add(new StatisticUpdate { StatisticName = "MATCHES", Value = matchCount });

        PlayFabClientAPI.UpdatePlayerStatistics(request, OnUpdateSuccess, OnUpdateError);
    }

    private void OnUpdateStatsCompleted(UpdatePlayerStatisticsResult result)
    {
        Debug.Log("Successfully updated stats");
    }

    private void OnUpdateStatsError(PlayFabError error)
    {
        Debug.LogError("Error updating stat: " + error.Error + " " + error.ErrorMessage + " " + error.GenerateErrorReport());
    }
    #endregion
    #region Cloud Scripts
    private void OnInventoryDataUpdateSuccess(ExecuteCloudScriptResult result)
    {
        Debug.Log("OnInventoryDataUpdateSuccess!");
    }

    private void OnGrantSuccess(ExecuteCloudScriptResult result)
    {
        Debug.Log("OnGrantSuccess!");
    }
    
    private void OnGetRegisterReward(ExecuteCloudScriptResult result)
    {
        Debug.Log("Register reward!");
    }
    ///////////////////////////////////////////
    ///ERRORS
    private void OnErrorShared(PlayFabError error)
    {
        Debug.Log(error.GenerateErrorReport());
        // The stored callback receives only the first error after it was set. Later errors fall
        // back to the popup until another method sets _errorCallback again.
        if (this._errorCallback != null)
        {
            this._errorCallback(error);
            this._errorCallback = null;
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowPlayFabError(error);
        }
    }
    #endregion

    #region Store
    public void GetStoreItems(string catalogKey, string storeKey, ProjectDelegates.PlayFabGetStoreCallback OnSuccess, Action<PlayFabError> OnError)
    {
        
        // The error callback uses the shared one-shot slot, so an unrelated error routed through
        // OnErrorShared before this reply would consume it.
        this._errorCallback = OnError;
        this.OnGetStoreItemsCallback = OnSuccess;
        PlayFabClientAPI.GetStoreItems(new GetStoreItemsRequest()
        {
            CatalogVersion = catalogKey,
            StoreId = storeKey
        }, new Action<GetStoreItemsResult>(OnGetStoreItemsSuccess), new Action<PlayFabError>(this.OnErrorShared));
    }

    private void OnGetStoreItemsSuccess(GetStoreItemsResult result)
    {
        // Only the Store list is passed on; the other fields of the result are dropped.
        this.OnGetStoreItemsCallback(result.Store);
    }
    #endregion
    #region UserData
    public void OnDataSyncSuccess(ExecuteCloudScriptResult result)
    {
        Debug.Log("@OnDataSyncSuccess");
        if (OnSyncDataCallback != null) {
            OnSyncDataCallback();
            // The sync callback is cleared before the profile is saved, so it runs at most once
            // for each assignment.
            OnSyncDataCallback = null;
        }

        ProfileManager.SaveCurrentProfile();
    }


    public void UpdateCostume(PlayerAvatar avatar)
    {
        // The current avatar's part-to-preset dictionary is sent as the userCostume parameter of
        // the onUpdateCostume Cloud Script.
        var jsonData = avatar.GetCurrPresetDict();
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "onUpdateCostume", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new // Argument provided to the FunctionName handler specified above
            {
                userCostume = jsonData,
            }
        };
        // The reply goes to OnDataSyncSuccess, which runs the pending sync callback and saves the
        // current profile.
        PlayFabClientAPI.ExecuteCloudScript(request, OnDataSyncSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public bool IsClientLoggedIn()
    {
        return PlayFabClientAPI.IsClientLoggedIn();
    }
    #endregion

    #region GetAccountInfo
    public void GetAccountInfo(Action<GetAccountInfoResult> OnSuccess, Action<PlayFabError> OnError)
    {
        GetAccountInfoRequest request = new GetAccountInfoRequest();
        // An empty request returns the account info of the logged-in player.
        PlayFabClientAPI.GetAccountInfo(request, OnSuccess, OnError);
    }
    #endregion

    #region VERSION CONTROL
    public void ValidateVersion(ProjectDelegates.PlayFabValidateExecuteCallback OnValidateExecute)
    {
        OnValidateExecuteCallback = OnValidateExecute;
        // Sends Application.version to the onValidateVersion Cloud Script; ExecuteValidation
        // handles the reply.
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "onValidateVersion", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new
            {
                verString = Application.version
            }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, ExecuteValidation, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    #endregion

    public void ForgotPassword(string emailAdress, Action<SendAccountRecoveryEmailResult> OnSendRecoveryEmailSuccess)
    {
        var request = new SendAccountRecoveryEmailRequest
        {
            Email = emailAdress,
            TitleId = this.playFabGameID
        };
        PlayFabClientAPI.SendAccountRecoveryEmail(request, OnSendRecoveryEmailSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    #region Purchase
    public void ValidateGooglePlayPurchase(string receipt, string signature, System.Action<ValidateGooglePlayPurchaseResult> OnValidateGooglePlayPurchaseSuccess)
    {
        var request = new ValidateGooglePlayPurchaseRequest()
        {
            ReceiptJson = receipt,
            Signature = signature,
        };

        PlayFabClientAPI.ValidateGooglePlayPurchase(request, OnValidateGooglePlayPurchaseSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void ValidateIOSPurchase(string receipt, string currencyCode, decimal localizedPrice, System.Action<ValidateIOSReceiptResult> OnValidateIOSPurchaseSuccess)
    {
        // The price is converted to hundredths and truncated by the int cast. For example, 0.99
        // becomes 99 and 1.999 becomes 199.
        int purchasePrice = (int)(localizedPrice * 100);
        var request = new ValidateIOSReceiptRequest()
        {
            CurrencyCode = "RM",
            PurchasePrice = purchasePrice,
            ReceiptData = receipt
        };
        PlayFabClientAPI.ValidateIOSReceipt(request, OnValidateIOSPurchaseSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }
    #endregion
    #region General method
    private static void ExtractJsonData<T>(Dictionary<string, string> resultData, string key, ref T output)
    {
        string jsonResult;
        // When the key is missing, the error is logged and the indexer in the try block then
        // throws KeyNotFoundException. That is caught and logged too, and output keeps its
        // previous value.
        if (!resultData.TryGetValue(key, out jsonResult))
        {
            Debug.LogError("Failed to load data: " + key);
        }
        try
        {
            Debug.Log(resultData[key]);
            // output is changed only when deserialization succeeds; any exception leaves the ref
            // argument untouched.
            output = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<T>(resultData[key]);
            Debug.Log(output);
        }
        catch (Exception ex)
        {
            Debug.LogError("Failed to load data: " + key);
            Debug.LogException(ex);
        }
    }
    #endregion

    #region Friends
    public void AddFriend(string friendName, System.Action<AddFriendResult> OnAddFriendSuccess)
    {
        var request = new AddFriendRequest()
        {
            FriendUsername = friendName
        };

        // Friends are added by username; removal below uses the PlayFab id.
        PlayFabClientAPI.AddFriend(request, OnAddFriendSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void RemoveFriend(string friendId, System.Action<RemoveFriendResult> OnRemoveFriendSuccess)
    {
        var request = new RemoveFriendRequest()
        {
            FriendPlayFabId = friendId
        };

        PlayFabClientAPI.RemoveFriend(request, OnRemoveFriendSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }
    #endregion
    #region Friend List
    public void GetFriendList(Action<GetFriendsListResult> OnGetFriendListSuccess, Action<PlayFabError> OnError)
    {
        var request = new GetFriendsListRequest()
        {
            IncludeFacebookFriends = false,
        };
        PlayFabClientAPI.GetFriendsList(request, OnGetFriendListSuccess, OnError);
    }
    #endregion


    public void OnReconnectSuccess()
    {
        // A null callback means the version reply is only logged by ExecuteValidation and goes
        // nowhere else.
        Singleton<PlayFabManager>.Instance.ValidateVersion(null);
    }

    public void ExecuteValidation(ExecuteCloudScriptResult result)
    {
        // FunctionResult is cast to JsonObject and "messageValue" is cast to string. A missing key
        // yields null, which is passed on as is.
        var jsonRes = (JsonObject)result.FunctionResult;
        object messageValue;
        jsonRes.TryGetValue("messageValue", out messageValue);
        Debug.Log(messageValue);
        string value = (string)messageValue;
        if (OnValidateExecuteCallback != null)
        {
            OnValidateExecuteCallback(value);
            OnValidateExecuteCallback = null;
        }
    }

    public bool Valid(string serverVersionText)
    {
        // Both versions are split on '.' into at most four parts, and the fourth part keeps any
        // remainder. For example, "1.2.3.4.5" gives "1", "2", "3" and "4.5", and the last one
        // parses as 4.5.
        string[] appVersion = Application.version.Split(new char[] { '.' }, 4);
        float[] localVersion = new float[appVersion.Length];
        for (int i = 0; i < localVersion.Length; i++)
        {
            float val = 0f;
            // A part that fails to parse counts as 0, so "1.beta" compares like "1.0".
            float.TryParse(appVersion[i], out val);
            localVersion[i] = val;
        }

        string[] appServerVersion = serverVersionText.Split(new char[] { '.' }, 4);
        float[] serverVersion = new float[appServerVersion.Length];
        for (int i = 0; i < serverVersion.Length; i++)
        {
            float val = 0f;
            float.TryParse(appServerVersion[i], out val);
            serverVersion[i] = val;
        }

        // Parts are compared left to right, and the first difference decides. For example, local
        // "1.3" against server "1.2.9" returns true at the second part, and local "1.2" against
        // server "1.2.1" returns false because the server's extra part is above zero.
        for (int i = 0; i < 4; ++i)
        {
            if (serverVersion.Length > i || localVersion.Length > i)
            {
                if (localVersion.Length <= i)
                {
                    if (serverVersion.Length > i && serverVersion[i] > 0.0f)
                        return false;
                    else //The local version has more zeros in it, so the version is the same
                        break;
                }
                else if (serverVersion.Length <= i) //Server version has more zeros in it, so the version is the same
                    break;

                if (localVersion[i] > serverVersion[i])
                    return true;
                else if (localVersion[i] < serverVersion[i])
                    return false;
                else
                    continue;
            }
            else //If there are no more numbers to compare, then the versions are the same
                break;
        }
        // Reached when every compared part is equal, so equal versions are valid.
        return true;
    }

    public void UpdateAvatar()
    {
        var request = new UpdateAvatarUrlRequest
        {
            ImageUrl = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).SerializeObject(ProfileManager.GetCurrentProfile().Avatar.GetCurrPresetDict())
        };
        PlayFabClientAPI.UpdateAvatarUrl(request, OnUpdateAvatarUrlSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void OnUpdateAvatarUrlSuccess(EmptyResponse result)
    {

    }
    #region New Methods
    public void GetCurrentTime(System.Action<GetTimeResult> OnGetTimeSuccess)
    {
        var request = new GetTimeRequest();
        // Errors from this method and the three fetches after it go through OnErrorShared, so a
        // pending _errorCallback set by another method may receive them.
        PlayFabClientAPI.GetTime(request, OnGetTimeSuccess, OnErrorShared);
    }

    public void GetUserInventory(System.Action<GetUserInventoryResult> OnGetUserInventorySuccess)
    {
        var request = new GetUserInventoryRequest();
        PlayFabClientAPI.GetUserInventory(request, OnGetUserInventorySuccess, OnErrorShared);
    }

    public void GetTitleData(System.Action<GetTitleDataResult> OnGetTitleDataSuccess)
    {
        var request = new GetTitleDataRequest();
        PlayFabClientAPI.GetTitleData(request, OnGetTitleDataSuccess, OnErrorShared);
    }

    public void GetUserReadOnlyData(System.Action<GetUserDataResult> OnGetUserReadOnlyDataSuccess)
    {
        var request = new GetUserDataRequest();
        PlayFabClientAPI.GetUserReadOnlyData(request, OnGetUserReadOnlyDataSuccess, OnErrorShared);
    }

    public void UpdateChallengeProgress (Quest challenge, Action<ExecuteCloudScriptResult> OnUpdateSuccess)
    {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "onUpdateChallengeProgress", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new // Argument provided to the FunctionName handler specified above
            {
                quest = challenge,
            }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnUpdateSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void RemoveQuest (Quest quest, Action<ExecuteCloudScriptResult> OnRemoveSuccess)
    {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "onRemoveQuest", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new // Argument provided to the FunctionName handler specified above
            {
                quest = quest,
            }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnRemoveSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void AddQuest(Action<ExecuteCloudScriptResult> OnAddSuccess)
    {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "onQuestsAdd", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new { }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnAddSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void CreateNewCampaign(Action<ExecuteCloudScriptResult> OnCreateSuccess)
    {
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "onCreateCampaignData", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new { }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCreateSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }


    public void ClaimQuestsReward(Action<ExecuteCloudScriptResult> OnClaimSuccess)
    {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "onQuestsRewardClaim", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new { }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnClaimSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
    }

    public void DisplayNameFix(Action<GetPlayerCombinedInfoResult> callback)
    {
        // Only account info and the player profile are requested; every other section is turned
        // off to keep the reply small.
        var request = new GetPlayerCombinedInfoRequest
        {
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserAccountInfo = true,
                GetUserInventory = false,
                GetUserVirtualCurrency = false,
                GetUserData = false,
                GetUserReadOnlyData = false,
                GetCharacterInventories = false,
                GetTitleData = false,
                GetPlayerStatistics = false,
                GetPlayerProfile = true,

            }
        };

        PlayFabClientAPI.GetPlayerCombinedInfo(request, callback, OnErrorShared);
    }
    #endregion

    public void CostumizePlayer(Action<ExecuteCloudScriptResult> callback, Action<PlayFabError> onError)
    {
        Loader.ShowLoadingIndicator();
        Dictionary<string, string> presetDict = null;
        presetDict = ProfileManager.GetCurrentProfile().Avatar.GetCurrPresetDict();
        // The current deck is serialized into a JSON string before sending, while the costume
        // dictionary is passed as an object. The script receives selectedDeck as text.
        string jsonDeck = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).SerializeObject(ProfileManager.GetCurrentProfile().CurrentDeck);
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "onCustomizePlayer",
            GeneratePlayStreamEvent = true,
            RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new // Argument provided to the FunctionName handler specified above
            {
                userCostume = presetDict,
                selectedDeck = jsonDeck,
            }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, callback, onError);
    }

    public void MatchEnd(Game match, Action<ExecuteCloudScriptResult> callback, Action<PlayFabError> onError)
    {
        Debug.Log("@CompleteStage");
        Loader.ShowLoadingIndicator();
        
        int exp = match.LastStatistics.Score;
        int won = match.GetResult() == GameResult.Won ? 1 : 0;
        // Each call reports one match and a won value of 0 or 1, so the server adds these to its
        // totals.
        int matchCount = 1;
        int starCount = 0;
        int stage = 0;
        int streak = ProfileManager.GetCurrentProfile().Statistics.LastWinStreak;
        int playerScore = 0;

        // The score goes out as playerScore only for players with a username or a linked Facebook
        // account; everyone else sends 0.
        if (ProfileManager.GetCurrentProfile().HasUserName() || ProfileManager.GetCurrentProfile().FacebookLinked)
            playerScore = exp;

        string[] challenges = null;
        if (match.Quests != null)
        {
            // Each quest is sent as its lower-case ToString text. With no quests, playerChallenges
            // is sent as null.
            List<string> questsKeys = match.Quests.Select(t => t.ToString().ToLower()).ToList();
            challenges = questsKeys.ToArray();
        }

        // Uses the profile's match count before this match is reported. Counts of 0, 4 and 8 send
        // 1, while 5 sends 0.
        int rewardClaimedCount = ProfileManager.GetCurrentProfile().Statistics.MatchCount % 4 == 0 ? 1 : 0;

        Debug.Log("exp to export: " + exp);
        var reward = new Dictionary<string, string>();
        var deckReward = new List<DeckProgress>();
        if (match.GetResult() == GameResult.Won)
        {
            if (match.Reward != null)
            {
                reward = new Dictionary<string, string>();
                foreach (CostumePreset preset in match.Reward)
                {
                    // Costume rewards are sent as dictionary keys with null values. A duplicate
                    // preset in match.Reward would make Add throw.
                    reward.Add(preset.ToString(), null);
                }
            }
            if (match.DeckPresetReward != null)
            {
                deckReward = new List<DeckProgress>();
                foreach (var preset in match.DeckPresetReward)
                {
                    // Find returns the profile's own DeckProgress object, so UpdateProgress
                    // changes the local profile before the server replies. A deck the player does
                    // not own yet starts at Progress(0, 4).
                    DeckProgress progress = ProfileManager.GetCurrentProfile().DeckProgress.Find(x => x.Preset == preset);
                    if (progress == null)
                    {
                        progress = new DeckProgress(preset, new Progress(0, 4));
                    }
                    else {
                        progress.UpdateProgress();
                    }
                    deckReward.Add(progress);
                }
            }
        }

        if (match.Type == GameType.CAMPAIGN && match.GetResult() == GameResult.Won)
        {
            starCount = ((Campaign)match).Stars;
            // Only a won campaign sets the stars and a stage of the campaign Id plus one, for
            // example Id 0 sends stage 1. It also clears SUBSTRACT_LIFE so that the next profile
            // fetch skips the subtraction.
            stage = ((Campaign)match).Id + 1;
            Debug.LogWarning("Change substract_life_key to false ");
            PlayerPrefs.SetString("SUBSTRACT_LIFE", Boolean.FalseString);
        }
        Debug.Log(match.GetType());
        Debug.Log(match.LastStatistics);
        Debug.Log(match.LastStatistics.Score);

       

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "onMatchEnd", GeneratePlayStreamEvent = true, RevisionSelection = Loader.Instance.CloudScriptRevision,
            FunctionParameter = new // Argument provided to the FunctionName handler specified above
            {
                stageIndex = stage,
                score = match.LastStatistics.Score,
                exp = exp,
                won = won,
                matchCount = matchCount,
                medal = reward,
                star = starCount,
                rewardClaimedCount = rewardClaimedCount,
                playerChallenges = challenges,
                playerStreak = streak,
                playerScore = playerScore,
                deckReward = deckReward,
            }
        };
        PlayFabClientAPI.ExecuteCloudScript(request, callback, onError);
    }

    public void GetTitleNews(Action<GetTitleNewsResult> callback)
    {
        var request = new GetTitleNewsRequest();
        // News failures go through OnErrorShared, like the other fetches in this class that take
        // no error callback.
        PlayFabClientAPI.GetTitleNews(request, callback, OnErrorShared);
    }
}
