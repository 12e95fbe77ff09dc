/*
 * Shows the campaign map. Show makes sure a campaign exists: if it does not, it creates one
 * through PlayFab and reloads player info first. Setup then either builds the stage map or, when
 * the campaign cap currency is empty, shows a countdown; the lives panel likewise shows a count or
 * a recharge timer. RefreshUI lays out one StageButton per stage in a zigzag, scrolls near the
 * current stage and pops the buttons in outward from it. Stage clicks need a life and hand a
 * Campaign to MainMenu. Purchases run through a confirm popup, a local silver check, PlayFab, then
 * a local profile update. Countdowns trigger Reset, which refetches inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System;

public class ScrCampaign : Scr {

    [SerializeField]
    private GameObject _stagePrefab;
    [SerializeField]
    private ScrollRect _scrollRect;
    [SerializeField]
    private NextCampaignCounter _nextCampaignCounter;
    [SerializeField]
    private LivesCounter _livesPanel;
    /// <summary>
    /// Star sprites indexed by a stage's star count, so there must be an entry for every count a
    /// stage can hold.
    /// </summary>
    [SerializeField]
    private Sprite[] _stars;

    [SerializeField]
    private TextMeshProUGUI _lifeSaverText;

    /// <summary>
    /// Buttons in stage order: index i belongs to stage i, which the animations rely on when
    /// walking outward from the current stage.
    /// </summary>
    List<StageButton> _stagesBtn;
    float _scrollPosition;

    StageButton _currBtn;
    void RefreshUI()
    {

        // Stages below currProgress count as completed, and the one equal to it is the next to
        // play.
        int stagesCount = ProfileManager.GetCurrentProfile().CurrentCampaign.length;
        int currProgress = ProfileManager.GetCurrentProfile().CurrentCampaign.currProgress;
  

        //destroy previous one
        if (_stagesBtn != null)
        {
            // Old buttons are destroyed before rebuilding, so repeated refreshes, for example
            // after Reset, do not stack duplicate stages.
            for (int i = _stagesBtn.Count - 1; i >= 0; i--)
                Destroy(_stagesBtn[i].gameObject);

            _stagesBtn = null;
        }


        _stagesBtn = new List<StageButton>();
        // offset is the horizontal step, paddingY the full vertical step, and -paddingX (220) the
        // content height per vertical step. startX is -110 - 220 = -330, so the four columns land
        // at -330, -110, 110 and 330.
        float offset = 220f;
        float paddingX = -220f;
        float paddingY = -200f;
        float startX = -((offset) * 0.5f) - (offset);
        float startY = paddingY;
        float currX = startX;
        float currY = startY;
        float gate = 1f;

        int divideY = 0;

        for (int i = 0; i < stagesCount; i++)
        {

            GameObject stageObject = Instantiate(_stagePrefab, _scrollRect.content.transform);
            StageButton btn = stageObject.GetComponent<StageButton>();
            _stagesBtn.Add(btn);

            // Set the name
            stageObject.name = i.ToString();

            // Stages 5, 9, 13 and so on reverse the horizontal direction, turning the path back.
            if (i > 1)
            {
                if ((i-1) % 4 == 0)
                {
                    offset = -offset;
                }
            }

            // Trace: stages 0, 1 and 2 sit at y -200 with x at -330, -110 and 110. Stage 3 (modulo
            // 2) drops half a row to (330, -300). Stage 4 (modulo 3) drops a full row without
            // moving sideways, to (330, -500). Stage 5 (modulo 0, after the flip) drops half a row
            // and moves left to (110, -600). The C# remainder is -1 for i = 0, but every use of it
            // is guarded by i > 0 or i > 1.
            int modulo = (i - 1) % 4;
            if (i > 1)
            {
                if (modulo >= 2 || modulo == 0) {
                    gate = modulo == 2 || modulo==0 ? 0.5f : 1;
                    currY += paddingY * gate;
                    divideY++;
                }

                
            }



            if (i > 0)
            {
                // Among the values reached here, only modulo 3 skips the horizontal step, which
                // gives the straight vertical link at each turn.
                if (modulo <= 2 || modulo >= 4)
                {
                    currX += offset;
                }


            }
            bool isLast = i == stagesCount - 1;
            _stagesBtn[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(currX, currY);

            // Only the final stage is Hard: it faces the campaign's opponent costume, and that
            // costume is also its reward. Every other stage gets a random avatar and nickname,
            // with rarity 0 and no reward.
            Difficulty diff = (isLast ? Difficulty.Hard : Difficulty.Easy);
            List <Opponent> opponents = new List<Opponent>();

            List<CostumePreset> rewards = new List<CostumePreset>();

            if (isLast)
            {
                CostumePreset opCostume = ProfileManager.GetCurrentProfile().CurrentCampaign.opponent.ToEnum<CostumePreset>(CostumePreset.Man00);
                PlayerAvatar avatar = new PlayerAvatar(opCostume);
                int rarity = 0;

                // With 0 as the value and the costume rarity as the lower bound, the result is the
                // costume rarity whenever that rarity lies between 0 and 3.
                rarity = Mathf.Clamp(rarity, PrefabManager.GetCostumeRarity(opCostume), 3);

                Opponent op = new Opponent(opCostume.ToString(), avatar, rarity, true);
                opponents.Add(op);
                rewards.Add(opCostume);


                
            }else
            {
                PlayerAvatar avatar = new PlayerAvatar();
                avatar.SetRandom();
                opponents.Add(new Opponent(RandomNickGenerator.GenerateName(), avatar, 0, false));
            }

            Stage stage = new Stage(i, opponents, rewards,diff, ProfileManager.GetCurrentProfile().CurrentCampaign.stars[i], 0, isLast);

            // The two boolean arguments mark the stage as completed or as the current one.
            _stagesBtn[i].Init(  stage,
                i< currProgress,
                i== currProgress,
               _stars[stage.Stars], OnMissionButtonClick);


        }
        // Content height is (vertical steps - 1) × 220. For 9 stages the steps come at stages 3,
        // 4, 5, 7 and 8, giving 4 × 220 = 880.
        _scrollRect.content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (divideY - 1) * -paddingX);


        int losePlacesAtTop = 6;
        int losePlacesAtBotton = stagesCount - 4;
        // The denominator simplifies to stagesCount - 10, so the value is 1 - (currProgress - 6) /
        // (stagesCount - 10). For 30 stages at progress 16 this gives 1 - 10/20 = 0.5. Progress of
        // 6 or less clamps to 1, the top of the view.
        _scrollPosition = Mathf.Clamp01(1 - ((currProgress-losePlacesAtTop) / (float)(stagesCount - (stagesCount-losePlacesAtBotton+losePlacesAtTop))));
        _scrollRect.verticalNormalizedPosition = _scrollPosition;



        StartCoroutine(MainAnimation(0.33f));
    }

    IEnumerator MainAnimation(float wait = 0.33f, bool show = true)
    {

        int start = ProfileManager.GetCurrentProfile().CurrentCampaign.currProgress;
        if (show)
        {
            // For a show, buttons are hidden and reset to their base size first, because Animate
            // takes the current scale as its target.
            for (int i = 0; i < _stagesBtn.Count; i++)
            {
                _stagesBtn[i].Hide();
                _stagesBtn[i].transform.localScale = _stagesBtn[i].size;
            }
        }

        yield return new WaitForSeconds(wait);

        // Both walks run in parallel, one button every 0.05 s: forward from the current stage, and
        // backward over the stages before it.
        StartCoroutine(AnimationStartFrom(start, true , show));

        StartCoroutine(AnimationStartFrom(start, false, show));

    }



    IEnumerator AnimationStartFrom(int start, bool forward, bool show)
    {

        float length = 0.05f;

        if (forward)
        {
            for (int i = start; i < _stagesBtn.Count; i++)
            {

                _stagesBtn[i].Show();

                StartCoroutine(Animate(_stagesBtn[i].transform, show));

                yield return new WaitForSeconds(length);

            }
        }
        else
        {

            for (int i = start - 1; i >= 0; i--)
            {
                _stagesBtn[i].Show();

                StartCoroutine(Animate(_stagesBtn[i].transform, show));

                yield return new WaitForSeconds(length);

            }
        }

    }
    IEnumerator Animate(Transform tr, bool show)
    {

        // A show grows from zero to the current scale, and a hide shrinks from the current scale
        // to zero. Either way the scale first overshoots to 1.33 times the current scale. The 0.4
        // s total splits into 0.264 s for the overshoot and 0.136 s to settle.
        Vector2 startSize = show ? Vector2.zero : (Vector2)tr.localScale;
        Vector2 destinationSize = show ? (Vector2)tr.localScale : Vector2.zero;
        Vector2 overSize = tr.localScale * 1.33f;
        float startTime = Time.time;
        float overTime = 0.4f;
        float phase1Time = overTime * 0.66f;

        while (Time.time < startTime + phase1Time)
        {

            tr.localScale = Vector2.Lerp(startSize, overSize, (Time.time - startTime) / (phase1Time));
            yield return null;

        }

        float phase2Time = overTime - phase1Time;
        startTime = Time.time;

        while (Time.time < startTime + phase2Time)
        {

            tr.localScale = Vector2.Lerp(overSize, destinationSize, (Time.time - startTime) / (phase2Time));
            yield return null;

        }

        // Snaps to the exact end scale, since the last loop frame usually stops short of a factor
        // of 1.
        tr.localScale = destinationSize;
        yield break;

    }

    void OnMissionButtonClick(StageButton btn)
    {

        AudioManager.PlaySound(Sounds.Click);

        // A stage can only start with at least one life; otherwise only an info popup is shown.
        if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count <= 0)
        {
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.NO_LIVES, UIStrings.BUY_LIVES_OR_WAIT);
            return;
        }

        _currBtn = btn;

        Debug.LogWarning("Change substract_life_key to true ");
    
        PlayerPrefs.SetString("SUBSTRACT_LIFE", bool.TrueString);

        (_menu as MainMenu).OnStartGame(new Campaign(_currBtn._stage.Opponents, _currBtn._stage.Id,_currBtn._stage.Difficulty, _currBtn._stage.Reward), Loader.LoadSinglePlayer);
    }

    public void OnLivesButtonClick()
    {
        // Returns silently, without even the click sound, when lives are already at their recharge
        // maximum.
        if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count >= ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeMax)
            return;
        AudioManager.PlaySound(Sounds.Click);
        string body = UIStrings.CONFIRM_BUY_LIFE;
        // The displayed price is a separate literal from cost in BuyLife, so the two must change
        // together.
        body = body.Replace("$", "100");
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.BUY_LIFE,
            body, delegate { BuyLife(); });

    }

    void BuyLife()
    {

        int cost = 100;
        CurrencyType currency = CurrencyType.Silver;
        string itemId = "com.unity3d.makao2017.1life";

        // Silver is checked against the local profile before the server purchase is requested. The
        // currency code follows the currency variable, which is fixed to silver here.
        if (ProfileManager.GetCurrentProfile().SilverCoins >= cost)
        {
            var currencyString = currency == CurrencyType.Silver ? "SC" : "GC";
            Singleton<PlayFabManager>.Instance.BuyItemWithVirtualCurrency("CurrencyPackages", itemId, currencyString, cost, null, OnPurchaseLiveSuccess);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.NO_COINS, UIStrings.BUY_OR_WIN_COINS);

        }
    }



    public void OnLifeSaverButtonClick()
    {

        AudioManager.PlaySound(Sounds.Click);
        string body = UIStrings.CONFIRM_BUY_LIFESAVER;
        body = body.Replace("$", "200");
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.BUY_LIFESAVER,
            body, delegate { BuyLifeSaver(); });
    }


    void BuyLifeSaver()
    {
        int cost = 200;
        CurrencyType currency = CurrencyType.Silver;
        string itemId = "com.unity3d.makao2017.1lifeSaver";
        if (ProfileManager.GetCurrentProfile().SilverCoins >= cost)
        {
            var currencyString = currency == CurrencyType.Silver ? "SC" : "GC";
            Singleton<PlayFabManager>.Instance.BuyItemWithVirtualCurrency("CurrencyPackages", itemId, currencyString, cost, null, OnPurchaseLifeSaverSuccess);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.NO_COINS, UIStrings.BUY_OR_WIN_COINS);

        }
    }

    void OnPurchaseLifeSaverSuccess(PlayFab.ClientModels.PurchaseItemResult result)
    {

        // Each purchased item charges its unit price to the local profile and grants one life
        // saver, mirroring the purchase locally so the UI updates without refetching inventory.
        foreach (var item in result.Items)
        {
            uint cost = item.UnitPrice;

            CurrencyType type = CurrencyType.Silver;
            

            ProfileManager.GetCurrentProfile().Pay(type, cost);
            ProfileManager.GetCurrentProfile().AddLifeSaver();
            Debug.Log(item.DisplayName);

            Singleton<PopUpManager>.Instance.ShowCurrencyPopup(CurrencyType.LifeSaver, 1);
        }

        AudioManager.PlaySound(Sounds.Buy);
        Singleton<TopPanel>.Instance.RefreshCoinsTextImmiedietly();
        _lifeSaverText.SetText(string.Format("{0}<sprite index=6>", ProfileManager.GetCurrentProfile().LifeSaver.ToString()));
        Loader.HideLoadingIndicator();
    }


    void OnPurchaseLiveSuccess(PlayFab.ClientModels.PurchaseItemResult result)
    {

        foreach (var item in result.Items)
        {
            uint cost = item.UnitPrice;

            CurrencyType type = CurrencyType.Silver;

            ProfileManager.GetCurrentProfile().Pay(type, cost);
            ProfileManager.GetCurrentProfile().AddCurrency(CurrencyType.Lives);
            Debug.Log(item.DisplayName);

            Singleton<PopUpManager>.Instance.ShowCurrencyPopup(CurrencyType.Lives, 1);
        }

        AudioManager.PlaySound(Sounds.Buy);
        Singleton<TopPanel>.Instance.RefreshCoinsTextImmiedietly();
        // The panel is re-initialised with the new count and maximum after the grant.
        _livesPanel.Init(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count, ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeMax);
        Loader.HideLoadingIndicator();
    }




    public override void Init(UIMenuManager menu)
    {
        base.Init(menu);
    }

    public override void Show()
    {
        base.Show();


        // With no campaign yet, one is created on the server and player info is reloaded before
        // Setup runs; otherwise Setup runs straight away.
        if (ProfileManager.GetCurrentProfile().CurrentCampaign == null)
        {

            Singleton<PlayFabManager>.Instance.CreateNewCampaign(OnCreateSuccess);
        }else
        {
            Setup();
        }

    }
    void OnCreateSuccess(PlayFab.ClientModels.ExecuteCloudScriptResult result)
    {
        Singleton<PlayFabManager>.Instance.GetPlayerInfo(Setup);

    }

    void Setup()
    {

        Loader.HideLoadingIndicator();

        // The campaign cap currency gates the map: while any is left the stages are built,
        // otherwise a countdown to its recharge time is shown.
        if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.CampaignCap].Count > 0)
        {
            RefreshUI();

        }
        else 
        {
            _nextCampaignCounter.Show();
            // Time left is the recharge time minus the loader's current time; Reset is passed as
            // the counter's callback.
            var timeLeft = ProfileManager.GetCurrentProfile().Currencies[CurrencyType.CampaignCap].RechargeTime - Loader.Instance.GetCurrentDateTime();
            _nextCampaignCounter.Init(timeLeft, Reset);
        }

        if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count > 0)
        {
            _livesPanel.Init(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count, ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeMax);

        }
        else
        {
            
            _livesPanel.Init(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeTime - Loader.Instance.GetCurrentDateTime(), Reset);
        }

        Debug.Log(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeTime + " : current time: " + Loader.Instance.GetCurrentDateTime());

        _lifeSaverText.SetText(string.Format("{0}<sprite index=6>", ProfileManager.GetCurrentProfile().LifeSaver.ToString()));
    }

    void Reset()
    {

        Debug.Log("reset");
        Loader.ShowLoadingIndicator();
        Singleton<PlayFabManager>.Instance.GetUserInventory(OnGetUserInventoryCallback);
    }
    public override void OnBack()
    {
        base.OnBack();
        // Stops the pop-in coroutines before the shrink starts. Input is disabled at once so no
        // stage can be clicked while the screen hides.
        StopAllCoroutines();
        _canvas.interactable = false;
        _canvas.blocksRaycasts = false;
        StartCoroutine(HideOverTime());
    }

    public void OnInfoClick()
    {

        Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.CAMPAIGN_INFO_TITLE, UIStrings.CAMPAIGN_INFO_BODY);

    }
    public override bool ShowTopPanel()
    {
        return true;
    }

    IEnumerator HideOverTime()
    {

        if (_stagesBtn != null && _stagesBtn.Count > 0)
        {
            StartCoroutine(MainAnimation(0, false));
            // Waits 0.066 s per button plus 0.45 s (1.77 s for 20 buttons) before switching
            // screens; with no buttons the switch is immediate.
            yield return new WaitForSeconds(0.066f * _stagesBtn.Count + 0.45f);
        }


            _menu.ShowScr(ScrType.Main);
        _nextCampaignCounter.Hide();
    }

    void OnGetUserInventoryCallback(PlayFab.ClientModels.GetUserInventoryResult result)
    {

     
        int count;
        // TryGetValue leaves count at 0 when the key is missing, so an absent currency counts as
        // empty and the map is not rebuilt.
        result.VirtualCurrency.TryGetValue("CN", out count);

        PlayFab.ClientModels.VirtualCurrencyRechargeTime campaignRecharge;
        if (result.VirtualCurrencyRechargeTimes.TryGetValue("CN", out campaignRecharge))
        {
            // The countdown is shown whenever the count is below its recharge maximum.
            if (count < campaignRecharge.RechargeMax)
            {
                _nextCampaignCounter.Show();
                var timeLeft =  campaignRecharge.RechargeTime - Loader.Instance.GetCurrentDateTime();
                _nextCampaignCounter.Init(timeLeft, Reset);
            }
            // Stores the fetched count, recharge time and maximum in the profile, so later checks
            // such as Setup's use fresh values.
            ProfileManager.GetCurrentProfile().AppendCurrency(CurrencyType.CampaignCap, count, campaignRecharge.RechargeTime, campaignRecharge.RechargeMax);

        }

        // RefreshUI reads the campaign from the profile, not from this result.
        if (count > 0)
            RefreshUI();



        int countLife;
        result.VirtualCurrency.TryGetValue("LS", out countLife);

        PlayFab.ClientModels.VirtualCurrencyRechargeTime livesRecharge;
        if (result.VirtualCurrencyRechargeTimes.TryGetValue("LS", out livesRecharge))
        {
        
            // The profile is updated first, and the panel then reads the lives back from it.
            ProfileManager.GetCurrentProfile().AppendCurrency(CurrencyType.Lives, countLife, livesRecharge.RechargeTime, livesRecharge.RechargeMax);

            if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count > 0)
            {
                _livesPanel.Init(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count, ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeMax);

            }
            else
            {

                _livesPanel.Init(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].RechargeTime - Loader.Instance.GetCurrentDateTime(), Reset);
            }
        }

        Loader.HideLoadingIndicator();

    }

    public void RefreshAll()
    {

    }

    public override bool OnlyConnected()
    {
        return true;
    }


}
