/*
 * Bootstraps the app and persists across scenes: Awake keeps one instance, and Start configures
 * input, language, rules, logo, settings and frame rate before beginning login. Login runs a chain
 * of PlayFab callbacks, each starting the next step: device login, display-name fix, version
 * validation, server time, and finally the tutorial or the menu scene. Static helpers load scenes
 * asynchronously on the kept instance behind an animated loading screen and a loading indicator,
 * and every active-scene change hides both again. Instance must be set by Awake before any static
 * member is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using TMPro;
using System.Linq;
using UnityEngine.EventSystems;

public class Loader : MonoBehaviour
{

    public static Loader Instance = null;
    public static bool Initialized;

    public bool DeletePlayerPrefs;
    public bool CpuOnlyTest;
    public bool CoinTestMode;

    public bool AllCostumeMode;

    public bool Tutorial;
    public bool TestEnglish;
    public bool DebugVersion;
    public CloudScriptRevisionOption CloudScriptRevision;

    public TextMeshProUGUI DebugText;

    [SerializeField] private BgAnimController LoadingScr;
    [SerializeField] private GameObject LoadingIndicator;

    [SerializeField] private Image LogoImg;

    public bool LanInfoShown
    {
        get;
        set;
    }
    public uint LastExp
    {
        get;
        set;
    }
    public DateTime CurrTime
    {
        get;
        set;
    }

    public SystemLanguage Language = SystemLanguage.English;

    public ProjectDelegates.PlayFabGetPlayerInfoCallback OnGetPlayerInfoSuccessCallback = null;

    #region Initialization

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroy is deferred to the end of the frame, so a duplicate still reaches
            // DontDestroyOnLoad below.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        InitGame();
        Init();
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    void InitGame()
    {
        Initialized = true;
        LanInfoShown = false;

        var eventSystem = EventSystem.current;
        var pixelDragThreshold = eventSystem.pixelDragThreshold;
        // Scales the drag threshold by screen density relative to 160 dpi: a threshold of 10 at
        // 320 dpi becomes 20, while Max keeps 10 when Screen.dpi reports 0.
        EventSystem.current.pixelDragThreshold = Mathf.Max(pixelDragThreshold, (int)(pixelDragThreshold * 
            Screen.dpi / 160f));

        // These assignments override any Inspector values, so each flag starts false at runtime.
        DeletePlayerPrefs = false;
        CpuOnlyTest = false;
        CoinTestMode = false;
        AllCostumeMode = false;
        Tutorial = false;
        TestEnglish = false;
        DebugVersion = false;
        Language = Application.systemLanguage;

        LoadingScr.transform.parent.gameObject.SetActive(true);

        Debug.Log(Application.systemLanguage);

        // UI text uses the device language, read before the saved CURRENT_RULES value replaces
        // Language for rule selection only.
        GameManager.InitLanguage(TestEnglish ? SystemLanguage.English : Language);

        if (PlayerPrefs.HasKey("CURRENT_RULES"))
        {
            Language = PlayerPrefs.GetString("CURRENT_RULES").ToEnum(Application.systemLanguage);
        }

        GameRulesController.SetRules(Language);
        Debug.Log(GameRulesController.GetCurrentGameRules()._rulesType + " " + LogoImg);
        SetGameLogo();

        Settings.Load();
        // vSync is disabled because Unity ignores targetFrameRate while vSyncCount is above zero.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;

        ShowLoadingIndicator(); 
    }

    public void SetGameLogo()
    {
        LogoImg.overrideSprite = PrefabManager.Instance.GetSpriteForLogotype(GameRulesController.GetCurrentGameRules()._rulesType);
    }

    void Init()
    {
        BadWordFilter.Init();
        AdManager.Instance.Init();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (Instance.DeletePlayerPrefs == true)
        {
            PlayerPrefs.DeleteAll();
            ProfileManager.DeleteCurrentProfile();
        }

        if (CpuOnlyTest == true)
        {
            Debug.LogWarning("------|| Cpu Only test ||-------");
        }

        GameManager.SetAppInfo();
        Login();
    }

    #endregion

    #region PlayFab integration

    public void Login()
    {
        ShowLoadingIndicator();

        // Success continues in OnGetPlayerInfoSuccess; failure goes to OnError, whose popup
        // retries Login.
        PlayFabManager.Instance.LoginWithDeviceID(OnGetPlayerInfoSuccess, OnError);
    }

    public static void LoadSinglePlayer()
    {
        PhotonNetworkManager net = PrefabManager.GetNetworkPrefab();
        net.PlayOffline();
    }

    public static void LoadItself()
    {
        SceneManager.LoadScene(SceneNames.Loader.ToString());
    }

    void OnGetPlayerInfoSuccess()
    {
        PlayFabManager.Instance.DisplayNameFix(OnGetPlayerInfoForFixSuccess);

        Debug.Log("@OnGetPlayerInfoSuccess.");
        ProfileManager.SaveCurrentProfile();  
    }

    public void OnSubstractVirtualCurrencySuccess(ModifyUserVirtualCurrencyResult result)
    {
        PlayFabManager.Instance.DisplayNameFix(OnGetPlayerInfoForFixSuccess);
    }

    private void OnGetPlayerInfoForFixSuccess(GetPlayerCombinedInfoResult result)
    {
        // An account with a username but no display name gets the username copied as its display
        // name before version validation; otherwise validation runs directly.
        if (result.InfoResultPayload.AccountInfo.Username != null && result.InfoResultPayload.PlayerProfile.DisplayName == null)
        {
            Debug.Log(result.InfoResultPayload.AccountInfo.Username);
            PlayFabManager.Instance.UpdateUserDisplayName(result.InfoResultPayload.AccountInfo.Username,
                OnFixDisplayNameSuccess, PopUpManager.Instance.ShowPlayFabError);
        }
        else
        {
            PlayFabManager.Instance.ValidateVersion(OnValidateExecute);
        }
    }

    void OnFixDisplayNameSuccess(UpdateUserTitleDisplayNameResult result)
    {
        PlayFabManager.Instance.ValidateVersion(OnValidateExecute);
    }

    public void OnValidateExecute(string msg)
    {
        // "test" shows the maintenance popup; a message that is neither "true" nor accepted by
        // Valid prompts an update; only a message Valid accepts fetches the server time. A message
        // of "true" that Valid rejects matches no branch, and the chain ends there.
        if (msg == "test")
        {
            ShowTechnicalMaintenanceInfo();
        }
        else if (msg != "true" && !PlayFabManager.Instance.Valid(msg))
        {
            PopUpManager.Instance.ShowConfirm(UIStrings.UPDATE_AVAILABLE, UIStrings.UPDATE_AVAILABLE_MESSAGE, OpenURL);
        }
        else if (PlayFabManager.Instance.Valid(msg))
        {
            PlayFabManager.Instance.GetCurrentTime(OnGetTimeSuccess);
        }
    }


    void OnGetTimeSuccess(GetTimeResult result)
    {
        // Stores the server time at app start: a server time of 12:00:00 reported 20 seconds after
        // startup gives 11:59:40.
        CurrTime = result.Time - System.TimeSpan.FromSeconds(Time.realtimeSinceStartup);
        Debug.Log(CurrTime);

        // The tutorial runs for Makao or Crazy Eights rules when it was never completed and no
        // match was played, or when forced by the Tutorial flag.
        if(((GameRulesController.GetCurrentGameRules()._rulesType == RulesType.Makao ||
            GameRulesController.GetCurrentGameRules()._rulesType == RulesType.CrazyEights) && !PlayerPrefs.HasKey("TUTORIAL_COMPLETED")
            && ProfileManager.GetCurrentProfile().Statistics.MatchCount == 0) || Tutorial)
        {
            TutorialStart();
        }
        else
        {
            LoadMenu(false, false);
        }   
    }


    public DateTime GetCurrentDateTime()
    {
        // Adds the elapsed real time back and subtracts a fixed 5 seconds: continuing the example,
        // at 80 seconds after startup this returns 12:00:55.
        return CurrTime + TimeSpan.FromSeconds(Time.realtimeSinceStartup) - TimeSpan.FromSeconds(5);
    }

    public void OpenURL()
    {
        Application.OpenURL("market://details?id=com.example.Macau2017");
        // Reopens the update popup with itself as callback, so the prompt returns after every
        // press.
        PopUpManager.Instance.ShowInfo(UIStrings.UPDATE_AVAILABLE, UIStrings.UPDATE_AVAILABLE_MESSAGE, OpenURL);
    }

    public void ShowTechnicalMaintenanceInfo()
    {
        // Passing itself as the callback makes the maintenance popup reappear whenever it is
        // closed, so loading never continues past it.
        PopUpManager.Instance.ShowInfo(UIStrings.TECHNICAL_MAINTENANCE, UIStrings.TECHNICAL_MAINTENANCE_MESSAGE, ShowTechnicalMaintenanceInfo);
    }

    public void OnError(PlayFabError error)
    {
        //  Errors
        Debug.Log("OnLoginError " + error.Error + ", raport: " + error.GenerateErrorReport());
        PopUpManager.Instance.ShowPlayFabError(error, Login);
    }

    #endregion

    public static void LoadMenu(bool startAnim = true, bool force = false)
    {
        // Skips the load when Menu is already active unless force is set; the indicator is hidden
        // at once, and LoadAsynchronously may show it again before the scene switch.
        if (!String.Equals(SceneManager.GetActiveScene().name, SceneNames.Menu.ToString()) || force)
        {
            // The coroutine runs on the kept Loader instance, so it keeps running while the old
            // scene unloads.
            Instance.StartCoroutine(LoadAsynchronously(SceneNames.Menu.ToString(), startAnim));
        }

        HideLoadingIndicator();
    }

    static IEnumerator LoadAsynchronously(string name, bool startAnim = true, bool indicator = true)
    {
        float animTime = 0.5f;

        if (startAnim)
        {
            Instance.LoadingScr.Show(animTime);
            yield return new WaitForSeconds(animTime);
        }

        // Waits for any loading screen animation still running, whether started here or elsewhere,
        // before starting the scene load.
        while (Instance.LoadingScr.IsAnimating)
        {
            yield return null;
        }

        if (indicator)
        {
            ShowLoadingIndicator();
        }

        AsyncOperation operation = SceneManager.LoadSceneAsync(name);
        while (!operation.isDone)
        {
            yield return null;
        }
    }

    #region Loading

    public static void ShowLoadingIndicator()
    {
        Instance.LoadingIndicator.SetActive(true);
    }

    public static void HideLoadingIndicator()
    {
        Instance.LoadingIndicator.SetActive(false);
    }

    public static bool IsLoadingIndicatorActive()
    {
        return Instance.LoadingIndicator.activeSelf;
    }

    public static void ShowLoadingScr(float animTime = 0.5f)
    {
        Instance.LoadingScr.Show(animTime);
    }

    public static void HideLoadingScr(float animTime = 0.5f)
    {
        if (Instance.LoadingScr.gameObject.activeSelf)
            Instance.LoadingScr.Hide(animTime);
    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }

    void OnSceneChanged(Scene old, Scene current)
    {
        Debug.Log("@OnSceneChanged " + old.name + " // " + current.name);
        float time = 0.4f;

        // Every active-scene change hides the loading screen over 0.4 seconds and the indicator,
        // ending what LoadAsynchronously showed.
        HideLoadingScr(time);
        HideLoadingIndicator();
    }

    public bool IsLoadingScrAnimating()
    {
        return LoadingScr.IsAnimating;
    }

    #endregion

    #region Tutorial

    void TutorialStart()
    {
        // The flag is saved before the tutorial runs, so it is not started automatically again
        // even if the tutorial is left unfinished.
        PlayerPrefs.SetString("TUTORIAL_COMPLETED", bool.TrueString);
        List<Opponent> opponents = new List<Opponent>();

        // Three computer opponents with random nicknames and avatars are created, each with 0
        // passed as its last constructor argument.
        for (int i = 0; i < 3; ++i)
        {
            PlayerAvatar avatar = new PlayerAvatar();
            avatar.SetRandom();
            opponents.Add(new Opponent(RandomNickGenerator.GenerateName(), avatar, 0));
        }

        Tutorial tutorialGame = new Tutorial(opponents);
        GameManager.CreateNewGame(tutorialGame);

        Debug.Log(LastExp);
        // Remembers the profile experience from before the tutorial in LastExp.
        LastExp = (uint)ProfileManager.GetCurrentProfile().Exp;

        LoadSinglePlayer();
        TopPanel.Instance.DisableAvatarButton();
    }

    #endregion
}
