/*
 * Main menu screen that routes button clicks to other screens, starts a quick single-player game
 * and runs a rewarded-ad flow. Show relabels the buttons and then the ad label. Watching an ad
 * spends one Ads unit locally, and the ad callback buys an ad reward through PlayFab whose success
 * credits 50 silver. With no Ads left, a one-second coroutine counts down to the recharge time,
 * then reloads the inventory from the server and redraws the label, which may start a new
 * countdown.
 */
using UnityEngine;
using TMPro;
using System.Collections;

using UnityEngine.UI;

public class ScrMain : Scr {
    
    #region REGION_MAIN_METHODS

    public override void Show() {
        base.Show();

        RefreshLabels();

        Singleton<TopPanel>.Instance.RefreshAvatar();

        Loader.HideLoadingIndicator();
    }

    /// <summary>
    /// Texts are matched to captions only by their order in the child hierarchy as
    /// GetComponentsInChildren returns them. The first six get the skirmish, campaign, multiplayer,
    /// shop, rules and top-50 captions, the last three in upper case, and any further text
    /// components keep their text. Reordering children in the prefab therefore swaps captions.
    /// </summary>
    private void RefreshLabels() {
        TextMeshProUGUI[] textMeshes = GetComponentsInChildren<TextMeshProUGUI>();

        for (int i = 0 ; i < textMeshes.Length ; i++) {

            switch (i) {
                case 0:
                    textMeshes[i].text =  UIStrings.BTN_SKIRMISH;
                break;
                
                case 1:
                    textMeshes[i].text =  UIStrings.BTN_CAMPAIGN;
                break;
                
                case 2:
                    textMeshes[i].text =  UIStrings.BTN_MULTIPLAYER;
                break;
                
                case 3:
                    textMeshes[i].text =  UIStrings.BTN_SHOP.ToUpper();
                break;
                
                case 4:
                    textMeshes[i].text =  UIStrings.BTN_RULES.ToUpper();
                break;
                
                case 5:
                    textMeshes[i].text =  UIStrings.BTN_TOP_50.ToUpper();
                break;
            }
        }

        // Runs after the caption loop so that every Show also brings the ad label in line with the
        // current Ads balance.
        RefreshAdText();
    }
    #endregion

    #region REGION_UI_BUTTONS

    public void OnStatisticsClick() {
        AudioManager.PlaySound(Sounds.Click);
        _menu.ShowScr(ScrType.Top50);
    }

    public void OnShopClick() {
        AudioManager.PlaySound(Sounds.Click);
        _menu.ShowScr(ScrType.Shop);
    }

    public void OnRulesClick() {
        AudioManager.PlaySound(Sounds.Click);
        _menu.ShowScr(ScrType.Help);
    }

    public void OnAdsFreeClick() {

        Debug.Log("@OnAdsFreeClick");

    }

    #endregion

    #region REGION_AD_METHODS

    [SerializeField] private TextMeshProUGUI _adText;

    /// <summary>
    /// An ad is started only while the profile holds at least one Ads unit; with zero the click
    /// only logs. The unit is subtracted right after ShowAd is called, not when the reward arrives,
    /// and RewardPlayer is passed as the callback that grants it.
    /// </summary>
    public void OnPlayAdClick() {

        Debug.Log("@OnPlayAdClick");

        if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Ads].Count > 0) {

            string placementId = "rewardedVideo";

            Singleton<AdManager>.Instance.ShowAd(RewardPlayer, placementId);

            ProfileManager.GetCurrentProfile().SubstractCurrency(CurrencyType.Ads);
        }
        
    }

    // Показать ошибку при загрузке рекламмы
    public void OnError() {
        Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.ERROR, UIStrings.CONTACT_US, null);
    }

    /// <summary>
    /// Turns a watched ad into a server purchase of one "ad_reward" item from the
    /// "CurrencyPackages" catalog, priced in the "AD" virtual currency. OnAdResultSuccess receives
    /// the result, and null is passed in the slot before it.
    /// </summary>
    public void RewardPlayer() {
        
        int ItemCount = 1;
        
        Singleton<PlayFabManager>.Instance.BuyItemWithVirtualCurrency(
            "CurrencyPackages", "ad_reward", "AD", ItemCount,
            null,
            OnAdResultSuccess
        );
    }

    /// <summary>
    /// The 50 silver is fixed in code and matches the "+50" on the ad label; the purchase result
    /// itself is not read. Refreshing the label afterwards starts the recharge countdown if the Ads
    /// balance is now zero.
    /// </summary>
    public void OnAdResultSuccess(PlayFab.ClientModels.PurchaseItemResult result) {
        
        uint rewardAmount = 50;

        ProfileManager.GetCurrentProfile().AddCoins(CurrencyType.Silver, rewardAmount);
        Singleton<PopUpManager>.Instance.ShowCurrencyPopup(CurrencyType.Silver, (int)rewardAmount);
        
        RefreshAdText();
    }

    /// <summary>
    /// With a positive Ads balance the label shows the reward amount next to sprite 1 of the text's
    /// sprite asset. Otherwise it shows a countdown to the Ads recharge time.
    /// </summary>
    private void RefreshAdText() {

        if (ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Ads].Count <= 0) {

            // # Show timer

            if (_rechargeCoroutine != null) {
                // Any running countdown is stopped first, so that two coroutines never write to
                // the label when this is called again from a callback.
                StopCoroutine(_rechargeCoroutine);
            }

            // The remaining time is the profile's recharge time minus the loader's current time.
            // For example, a recharge 1,800 seconds away gives 30 minutes, and a recharge time
            // already passed gives a negative span.
            System.TimeSpan restTime = ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Ads].RechargeTime - Loader.Instance.GetCurrentDateTime();
            _rechargeCoroutine = StartTimer(restTime);
            StartCoroutine(_rechargeCoroutine);

        } else {

            // Show text
            _adText.text = "+50<sprite index=1>";
        }        
    }

    private IEnumerator _rechargeCoroutine;

    /// <summary>
    /// Ticks once a second; when days, hours, minutes and seconds all reach zero it refreshes the
    /// inventory from the server and ends.
    /// </summary>
    IEnumerator StartTimer(System.TimeSpan ts){
        
        while(true){

            // Only hours, minutes and seconds are printed, two digits each. A span of 1 day 2 h 3
            // m 4 s shows as "02h:03m:04s", while the days still count in the end test below.
            _adText.SetText(string.Format( "{0:D2}h:{1:D2}m:{2:D2}s", ts.Hours, ts.Minutes, ts.Seconds ));            
            yield return new WaitForSeconds(1);
            ts = ts.Subtract(System.TimeSpan.FromSeconds(1));

            // One second is subtracted after each wait, and the loop ends once every component is
            // zero or below. A 3-second span shows 03, 02 and 01, then ends; a negative starting
            // span ends after the first second.
            if (ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes <= 0 && ts.Seconds <= 0) {
                
                Loader.ShowLoadingIndicator();
                // The extra one-second pause runs with the loading indicator shown. After the
                // inventory request the coroutine ends and OnGetUserInventoryCallback takes over.
                yield return new WaitForSeconds(1);

                // Client request get data from server
                Singleton<PlayFabManager>.Instance.GetUserInventory(OnGetUserInventoryCallback);
                yield break;
            }
        }
    }
    
    /// <summary>
    /// Copies the server's "AD" balance and recharge data into the profile's Ads currency;
    /// TryGetValue leaves the amount at 0 when the key is absent. RefreshAdText then shows the
    /// reward label or a new countdown, and the indicator raised by the timer is hidden.
    /// </summary>
    private void OnGetUserInventoryCallback(PlayFab.ClientModels.GetUserInventoryResult result) {

        // Get current quantity
        int currntAmount;
        result.VirtualCurrency.TryGetValue("AD", out currntAmount);

        PlayFab.ClientModels.VirtualCurrencyRechargeTime rechageData;
        result.VirtualCurrencyRechargeTimes.TryGetValue("AD", out rechageData);
        
        ProfileManager.GetCurrentProfile().AppendCurrency(CurrencyType.Ads, currntAmount, rechageData.RechargeTime, rechageData.RechargeMax);

        RefreshAdText();

        Loader.HideLoadingIndicator();
    }
    #endregion

    #region REGION_UI_METHODS

    public void OnMultiGameClick() {
        AudioManager.PlaySound(Sounds.Click);
        _menu.ShowScr(ScrType.MultiPlayer);
    }

    public void OnCampaign() {
        AudioManager.PlaySound(Sounds.Click);
        _menu.ShowScr(ScrType.Campaign);
    }

    /// <summary>
    /// Builds a single-player game with three opponents and hands it to the main menu, with
    /// Loader.LoadSinglePlayer as the start action.
    /// </summary>
    public void OnSkirmish() {
        
        AudioManager.PlaySound(Sounds.Click);

        System.Collections.Generic.List<Opponent> opponents = new System.Collections.Generic.List<Opponent>();
        Game game;

        float rand = Random.Range(0.0f, 1.0f);
        Debug.Log(rand);

        // Players with more than 10 wins get about a 9% chance (rand below 0.09 in 0..1) of a hard
        // Hell game against three Devil-costumed opponents. Everyone else gets an easy quick game
        // against three random avatars with generated names.
        if (ProfileManager.GetCurrentProfile().Statistics.Won > 10 && rand < 0.09f) {

            for(int i = 0 ; i < 3 ; i++) {
                
                PlayerAvatar opponentAvatar = new PlayerAvatar(CostumePreset.Devil);
                opponents.Add(new Opponent("Devil", opponentAvatar, 0));
            }

            game = new Hell(opponents, Difficulty.Hard);

        } else {
            
            for(int i = 0 ; i < 3 ; i++) {
                
                PlayerAvatar opponentAvatar = new PlayerAvatar();
                opponentAvatar.SetRandom();
                opponents.Add(new Opponent(RandomNickGenerator.GenerateName(), opponentAvatar, 0));
            }

            game = new QuickGame(opponents, Difficulty.Easy);
        }

        ((MainMenu)_menu).OnStartGame(game, Loader.LoadSinglePlayer);
    }

    public override void OnBack() {
        base.OnBack();

        
        // Back on the main screen asks for confirmation and quits the application only if the
        // player confirms.
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.APP_QUIT_TITLE, UIStrings.APP_QUIT_BODY, Application.Quit);
    }
    #endregion
}
