/*
 * Runs the main menu. On Awake it stores a won game's costume and deck rewards in PlayerPrefs and
 * picks the screen from the game type. It then starts a coroutine that queues the post-game
 * popups, and either fetches title news or asks for privacy-policy acceptance. OnStartGame records
 * the player's experience before handing off to GameManager, and ShowPopupsCoroutine compares
 * against that value to offer a level-up popup. Each popup step waits until PopUpManager reports
 * no popup open, so popups appear one after another rather than stacked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenu : UIMenuManager
{
    [SerializeField]
    private ParticleSystem _touchFx;


    private Vector2 _pos;
    private bool _pending;


    /// <summary>
    /// JsonUtility serializes objects, not top-level lists, so the read news ids are wrapped in a
    /// class before going to PlayerPrefs under NEWS_ALREADY_READ.
    /// </summary>
    [System.Serializable]
    public class NewsCollection
    {
        public List<string> newsAlreadyRead = new List<string>();


        public void Add(string id)
        {
            newsAlreadyRead.Add(id);
        }

        public bool Contains(string id)
        {
            return newsAlreadyRead.Contains(id);
        }
    }

    /// <summary>
    /// Unseen costume and deck rewards, wrapped for the same reason.
    /// </summary>
    [System.Serializable]
    public class RewardCollection
    {
        public List<CostumePreset> costumes = new List<CostumePreset>();
        public List<DeckPreset> decks = new List<DeckPreset>();
    }

    /// <summary>
    /// Shape of a news item's Body, read with the PlayFab serializer plugin. An item is shown only
    /// when the player's level exceeds lv and receivers names the device language; key is the text
    /// passed to the info popup.
    /// </summary>
    public class TitleNewsBody
    {
        public string key;
        public string language;
        public List<string> receivers;
        public int lv;
    }


    protected override void Awake()
    {
        // Without an initialized Loader the menu hands control to Loader.LoadItself and skips
        // base.Awake and all setup below.
        if (!Loader.Initialized)
        {
            Debug.Log("Loader not initialzed");
            Loader.LoadItself();
            return;
        }
        base.Awake();


        _touchFx.enableEmission = false;
        if (GameManager.CurrGame != null)
        {
            if (GameManager.CurrGame.Reward != null && GameManager.CurrGame.Reward.Any() &&
                GameManager.CurrGame.GetResult() == GameResult.Won)
            {
                List<CostumePreset> costumePresets = GameManager.CurrGame.Reward;
                // Merges earlier unseen rewards so several wins add up before they are shown.
                if (PlayerPrefs.HasKey("NEW_COSTUMES"))
                    costumePresets =
                    costumePresets.Concat(
                        (JsonUtility.FromJson<RewardCollection>(PlayerPrefs.GetString("NEW_COSTUMES")).costumes))
                        .ToList();

                PlayerPrefs.SetString("NEW_COSTUMES",
                    JsonUtility.ToJson(new RewardCollection { costumes = costumePresets }));
            }

            // Same merge as the costumes, kept under its own key NEW_DECK_PROGRESS, and applied
            // only to a won game.
            var deckPresets = GameManager.CurrGame.DeckPresetReward;
            if (deckPresets != null && deckPresets.Any() &&
                GameManager.CurrGame.GetResult() == GameResult.Won)
            {
                Debug.Log("Show deck preset att icon!");
                if (PlayerPrefs.HasKey("NEW_DECK_PROGRESS"))
                    deckPresets =
                    deckPresets.Concat(
                        (JsonUtility.FromJson<RewardCollection>(PlayerPrefs.GetString("NEW_DECK_PROGRESS")).decks))
                        .ToList();

                PlayerPrefs.SetString("NEW_DECK_PROGRESS",
                    JsonUtility.ToJson(new RewardCollection { decks = deckPresets }));
            }


            switch (GameManager.CurrGame.Type)
            {
                case GameType.CAMPAIGN:
                    ShowScr(ScrType.Campaign);
                    break;
                case GameType.MULTIPLAYER:
                    ShowScr(ScrType.MultiPlayer);
                    break;
                default:
                    ShowScr(ScrType.Main);
                    break;
            }

            // The coroutine receives the Game object itself, so it keeps working after
            // ClearCurrGame below empties the current game.
            StartCoroutine(ShowPopupsCoroutine(GameManager.CurrGame));
            if (GameManager.CurrGame.Type == GameType.TUTORIAL && GameManager.CurrGame.TotalScore == 0)
            {
                Singleton<TopPanel>.Instance.RefreshCoinsTextImmiedietly();
            }

            GameManager.ClearCurrGame();
        }
        else
        {
            Singleton<TopPanel>.Instance.RefreshCoinsTextImmiedietly();
            ShowScr(ScrType.Main);
        }


        Singleton<TopPanel>.Instance.Show();
        Singleton<TopPanel>.Instance.SettingBtn.Info.interactable = true;
        Singleton<TopPanel>.Instance.SettingBtn.Shop.interactable = true;


        // News is fetched only when the policy key exists. On a first run the confirm popup is
        // shown instead, and news waits for a later Awake.
        if (PlayerPrefs.HasKey("PrivacyPolicy"))
        {
            Singleton<PlayFabManager>.Instance.GetTitleNews(OnGetTitleNewsSuccess);
        }
        else
        {
            ShowUpdatedPrivacyPolicy();
        }
    }


    public void ShowUpdatedPrivacyPolicy()
    {
        Debug.Log("ShowUpdatedPrivacyPolicy");

        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.PRIVACY_POLICY, UIStrings.UPDATED_POLICY, AcceptPrivacyPolicy, null, true);
    }

    /// <summary>
    /// Awake checks only that the key exists, so any stored value counts as acceptance.
    /// </summary>
    public void AcceptPrivacyPolicy()
    {
        Debug.Log("AcceptPrivacyPolicy");

        PlayerPrefs.SetString("PrivacyPolicy", "25-05-2018");
    }

    private void OnGetTitleNewsSuccess(GetTitleNewsResult result)
    {
        Debug.Log("NEWS" + result.News?.Count);
        if (result.News != null && result.News.Count > 0)
        {
            StartCoroutine(ShowNewsCoroutine(result.News));
        }
    }



    /// <summary>
    /// Only items that pass the level and language filter are recorded as read, so a filtered item
    /// can still appear once the player levels up. Example: with lv 5, a level-6 player sees it and
    /// a level-5 player does not. Receiver strings go through ToEnum with English passed as the
    /// default. The read list is saved once, after the loop.
    /// </summary>
    IEnumerator ShowNewsCoroutine(List<TitleNewsItem> titleNews)
    {
        NewsCollection newsCollection = new NewsCollection();
        if (PlayerPrefs.HasKey("NEWS_ALREADY_READ"))
        {
            newsCollection = JsonUtility.FromJson<NewsCollection>(PlayerPrefs.GetString("NEWS_ALREADY_READ"));
        }

        foreach (var news in titleNews)
        {
            // When a popup is open, this yields a single frame before handling the next item.
            if (Singleton<PopUpManager>.Instance.IsAnyPopupShown())
            {
                yield return null;
            }

            TitleNewsBody newsBody = PluginManager.GetPlugin<ISerializerPlugin>(PluginContract.PlayFab_Serializer).DeserializeObject<TitleNewsBody>(news.Body);

            Debug.Log(JsonUtility.ToJson(newsCollection));
            if (!newsCollection.Contains(news.NewsId))
            {
                if (ProfileManager.GetCurrentProfile().GetLevel() > newsBody.lv && newsBody.receivers.Exists(x => x.ToEnum<SystemLanguage>(SystemLanguage.English) == Application.systemLanguage))
                {
                    Singleton<PopUpManager>.Instance.ShowInfo(news.Title, newsBody.key);
                    newsCollection.Add(news.NewsId);
                }
            }
        }

        PlayerPrefs.SetString("NEWS_ALREADY_READ", JsonUtility.ToJson(newsCollection));
    }

    /// <summary>
    /// Popups come in a fixed order: level-up, costume rewards, deck rewards, then at most one of
    /// rate-app or link-account advice, then the silver popup. Each step after the level-up first
    /// waits until no popup is open and then 0.1 s more.
    /// </summary>
    IEnumerator ShowPopupsCoroutine(Game game)
    {
        yield return new WaitForSeconds(0.6f);

        float waitTime = 0.1f;
        Debug.Log(ProfileManager.GetCurrentProfile().Exp);
        // LastExp is set in OnStartGame, so a gain during the game makes this true. The popup
        // receives both the old and the new value.
        if ((uint)ProfileManager.GetCurrentProfile().Exp > Loader.Instance.LastExp)
        {
            Singleton<PopUpManager>.Instance.ShowLevelUpPopup(Loader.Instance.LastExp, (uint)ProfileManager.GetCurrentProfile().Exp);
        }
        while (Singleton<PopUpManager>.Instance.IsAnyPopupShown())
        {

            yield return null;
        }

        yield return new WaitForSeconds(waitTime);

        List<CostumePreset> reward = game.Reward;
        if (reward != null)
        {
            if (reward.Any() && game.GetResult() == GameResult.Won)
            {
                Singleton<PopUpManager>.Instance.ShowGrantCostumesPopup(reward);
            }
        }

        while (Singleton<PopUpManager>.Instance.IsAnyPopupShown())
        {

            yield return null;
        }

        yield return new WaitForSeconds(waitTime);

        if (game.DeckPresetReward != null)
        {
            if (game.DeckPresetReward.Any() && game.GetResult() == GameResult.Won)
            {
                Singleton<PopUpManager>.Instance.ShowDeckPresetRewardPopup(game.DeckPresetReward);
            }
        }

        // Rate-app and link advice are exclusive per call, and each is stored so it runs once.
        // Example: a win at match count 18 asks for a rating. A later win at 22 can give the link
        // advice only after GOT_RATED is stored, and only with no Facebook link and no username.
        if (!PlayerPrefs.HasKey("GOT_RATED") &&
            ProfileManager.GetCurrentProfile().Statistics.MatchCount > 15 &&
            game.GetResult() == GameResult.Won)
        {
            while (Singleton<PopUpManager>.Instance.IsAnyPopupShown())
            {
                yield return null;
            }

            yield return new WaitForSeconds(waitTime);

            Singleton<PopUpManager>.Instance.ShowRateAppPopup();
            PlayerPrefs.SetString("GOT_RATED", bool.TrueString);
        }
        else if (!PlayerPrefs.HasKey("LINK_ACCOUNT_ADVICE") &&
            ProfileManager.GetCurrentProfile().Statistics.MatchCount > 20 &&
            game.GetResult() == GameResult.Won &&
            !ProfileManager.GetCurrentProfile().FacebookLinked &&
            !ProfileManager.GetCurrentProfile().HasUserName())
        {
            while (Singleton<PopUpManager>.Instance.IsAnyPopupShown())
            {
                yield return null;
            }

            yield return new WaitForSeconds(waitTime);

            Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.LINK_ADVICE_TITLE, UIStrings.LINK_ADVICE_BODY, () =>
            {
                ShowScr(ScrType.Login);
            }, null, false);
            PlayerPrefs.SetString("LINK_ACCOUNT_ADVICE", bool.TrueString);
        }

        while (Singleton<PopUpManager>.Instance.IsAnyPopupShown())
        {
            yield return null;
        }

        yield return new WaitForSeconds(waitTime);


        // Shows the silver amount earned, which is the game's TotalScore, only when it is
        // positive.
        if (game.TotalScore > 0)
        {
            Singleton<PopUpManager>.Instance.ShowCurrencyPopup(CurrencyType.Silver, game.TotalScore);
        }
    }


    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            ScreenCapture.CaptureScreenshot("Screenshot.png");
        }
    }

    /// <summary>
    /// Snapshots the current experience into LastExp before the game starts, which the post-game
    /// level-up check depends on.
    /// </summary>
    public void OnStartGame(Game game, System.Action callback = null)
    {
        Debug.Log(Loader.Instance.LastExp);
        Loader.Instance.LastExp = (uint)ProfileManager.GetCurrentProfile().Exp;
        AudioManager.StopMusic();
        StartCoroutine(StartGame(game, callback));
    }


    /// <summary>
    /// Steps run in this order: disable the avatar, show the indicator, hide the screens, then wait
    /// for the loading screen animation. Only after that does GameManager create the game and the
    /// optional callback run.
    /// </summary>
    private IEnumerator StartGame(Game game, System.Action callback)
    {
        Singleton<TopPanel>.Instance.DisableAvatarButton();
        Loader.ShowLoadingIndicator();
        yield return StartCoroutine(HideAllScr());
        Loader.ShowLoadingScr(0.5f);
        while (Loader.Instance.IsLoadingScrAnimating())
        {
            yield return null;
        }

        GameManager.CreateNewGame(game);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// A version check runs when focus returns, no loading indicator is active, and the current
    /// screen is Main or Campaign. The indicator shown here blocks a second check while the first
    /// is pending.
    /// </summary>
    public void OnApplicationFocus(bool hasFocus)
    {
        Debug.Log("@OnApplicationFocus");
        _pending = Loader.IsLoadingIndicatorActive();
        if (hasFocus && !_pending)
        {
            if (_currentScrType == ScrType.Main || _currentScrType == ScrType.Campaign)
            {
                Loader.ShowLoadingIndicator();
                Singleton<PlayFabManager>.Instance.ValidateVersion(OnValidateExecute);
            }
        }
    }

    /// <summary>
    /// "test" opens technical maintenance. A message that is neither "true" nor accepted by Valid
    /// offers an update that opens Loader's URL. Only a message that Valid accepts hides the
    /// indicator here.
    /// </summary>
    public void OnValidateExecute(string msg)
    {
        if (msg == "test")
        {
            Loader.Instance.ShowTechnicalMaintenanceInfo();
        }
        else if (msg != "true" && !Singleton<PlayFabManager>.Instance.Valid(msg))
        {
            Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.UPDATE_AVAILABLE, UIStrings.UPDATE_AVAILABLE_MESSAGE, Loader.Instance.OpenURL, null, true);
        }
        else if (Singleton<PlayFabManager>.Instance.Valid(msg))
        {
            Loader.HideLoadingIndicator();
        }
    }
}
