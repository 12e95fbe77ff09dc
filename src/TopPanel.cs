/*
 * Drives the menu's top bar: coin balances, the avatar mini button, attention markers and
 * shortcuts to other screens. Coin labels are refreshed from the current profile, either at once
 * or, for a gain, through CoinsAnimationManager, whose completion callback bounces the label and
 * rewrites both balances. The avatar mini button is shown and hidden through Animator triggers run
 * on coroutines. _miniBtnShown keeps repeated shows from restarting it, and the button becomes
 * interactable only when the show wait ends. Click handlers look up MainMenu on each click and ask
 * it for a screen, doing nothing when none exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopPanel : Singleton<TopPanel> {

    [UnityEngine.SerializeField]
    private Sprite _silver, _gold;
    [UnityEngine.SerializeField]
    private CoinsAnimationManager _coinsAnimationManager;
    public SettingsButton SettingBtn;
    [UnityEngine.SerializeField]
    private Image _attentionIcon;
    [SerializeField]private QuestCompleteInfoPanel _questCompleteInfo;
    private Coroutine _showCoroutine;
    private Coroutine _hideCoroutine;

    public GameObject AvatarMiniButton;
    public AvatarController Avatar;
	public TextMeshProUGUI SilverCoinsText;
	public TextMeshProUGUI GoldCoinsText;

    /// <summary>
    /// Protected, so outside code cannot create instances with new.
    /// </summary>
    protected TopPanel() {

    }

    /// <summary>
    /// Starts with the mini button inactive, the attention icon off and the quest info hidden at
    /// once; ShowAvatarMiniButton and Show turn these on later.
    /// </summary>
    void Awake () {
        AvatarMiniButton.SetActive(false);
        _attentionIcon.enabled = false;
        _questCompleteInfo.HideImmiedietly();
	}
    public void HideSettings()
    {
        SettingBtn.Hide();
    }
    /// <summary>
    /// Animates only a gain. The old balance is read back from the label, so a label showing
    /// "9999..." or other non-numeric text for a changed balance parses as 0 and the whole balance
    /// counts as the gain. A loss just rewrites the label, and a balance the label already shows
    /// changes nothing.
    /// </summary>
    public void RefreshCoinsText(CurrencyType type, Vector2 source = default) {

        int currentCoins = 0;
        int delta = 0;

        switch (type) {
            case CurrencyType.Gold:
                // Comparing formatted text skips all work when the label already shows this
                // balance. The uint balance is cast to int before subtracting: with label "120"
                // and 150 coins, delta is 30 and PlayAnimation gets 30 with the label as target;
                // with 90 coins, delta is -30 and the label is rewritten to 90. source defaults to
                // (0, 0).
                if (GetCoinsText(ProfileManager.GetCurrentProfile().GoldCoins) != this.GoldCoinsText.text) {
                    int.TryParse(this.GoldCoinsText.text, out currentCoins);
                    delta = (int)ProfileManager.GetCurrentProfile().GoldCoins - currentCoins;
                    if (delta > 0) {
                        _coinsAnimationManager.PlayAnimation(_gold, delta, source, (Vector2)this.GoldCoinsText.transform.position, BouncyGoldCoinsWithTextRefresh);
                    } else {
                        RefreshCoinTextImmiedietly(type);
                    }
                }
                break;
            case CurrencyType.Silver:
                if (GetCoinsText(ProfileManager.GetCurrentProfile().SilverCoins) != this.SilverCoinsText.text) {
                    int.TryParse(this.SilverCoinsText.text, out currentCoins);
                    delta = (int)ProfileManager.GetCurrentProfile().SilverCoins - currentCoins;
                    if (delta > 0) {
                        _coinsAnimationManager.PlayAnimation(_silver, delta, source, (Vector2)this.SilverCoinsText.transform.position, BouncySilverCoinsWithTextRefresh);
                    } else {
                        RefreshCoinTextImmiedietly(type);
                    }
                }
                break;
        }

    }
    /// <summary>
    /// Gold completion callback: scales the label's parent from 1.3 down to 1.0, then rewrites both
    /// labels, not only gold.
    /// </summary>
    public void BouncyGoldCoinsWithTextRefresh() {
        this.GoldCoinsText.transform.parent.GetComponent<AnimationExtension>().PlayBouncyOn(Vector2.one * 1.3f, Vector2.one * 1.0f, 0.2f, 1.2f);
        RefreshCoinsTextImmiedietly();
    }
    /// <summary>
    /// Silver counterpart, with the same bounce values and the same refresh of both labels.
    /// </summary>
    public void BouncySilverCoinsWithTextRefresh() {
        this.SilverCoinsText.transform.parent.GetComponent<AnimationExtension>().PlayBouncyOn(Vector2.one * 1.3f, Vector2.one * 1.0f, 0.2f, 1.2f);
        RefreshCoinsTextImmiedietly();
    }

    public void RefreshCoinsTextImmiedietly() {
        this.RefreshCoinTextImmiedietly(CurrencyType.Gold);
        this.RefreshCoinTextImmiedietly(CurrencyType.Silver);
    }

    /// <summary>
    /// The Unity object check skips a label that is unassigned or destroyed.
    /// </summary>
    public void RefreshCoinTextImmiedietly(CurrencyType type) {
        switch (type) {
            case CurrencyType.Gold:
                if (this.GoldCoinsText) {
                    GoldCoinsText.text = GetCoinsText(ProfileManager.GetCurrentProfile().GoldCoins);
                }
                break;
            case CurrencyType.Silver:
                if (this.SilverCoinsText) {
                    SilverCoinsText.text = GetCoinsText(ProfileManager.GetCurrentProfile().SilverCoins);
                }
                break;
        }
    }

	  /// <summary>
	  /// Balances under 99999 show as digits; 99999 and above show the fixed text "9999...". For
	  /// example 99998 gives "99998", while 99999 and 150000 both give "9999...".
	  /// </summary>
	  private string GetCoinsText(uint coins) {
        return coins < 99999 ? coins.ToString() : 9999 + "..." ;
    }

	/// <summary>
	/// Passing true also searches inactive objects, so the name label is found while the mini
	/// button is still inactive after Awake.
	/// </summary>
	public void RefreshAvatar() {
        Avatar.LoadFromProfile();
		AvatarMiniButton.GetComponentInChildren<TextMeshProUGUI>(true).text = ProfileManager.GetCurrentProfile().GetPlayerName();
    }
    public void ShowAvatarMiniButton()
    {
        if (IsMiniButtonAlreadyShown())
        {
            return;
        }
        _miniBtnShown = true;
        // A running hide coroutine is stopped too, so it cannot deactivate the button after this
        // show.
        if (_showCoroutine != null)
        {
            StopCoroutine(_showCoroutine);
        }
        if (_hideCoroutine != null)
        {
            StopCoroutine(_hideCoroutine);
        }
        AvatarMiniButton.SetActive(true);
        // This lookup excludes inactive objects, so it relies on the SetActive(true) above.
        AvatarMiniButton.GetComponentInChildren<TextMeshProUGUI>().text = ProfileManager.GetCurrentProfile().GetPlayerName();
        Avatar.PlayAnimController(AvatarAnimController.Animations.Random, true);

        _showCoroutine = StartCoroutine(ShowAvatarMiniButtonCoroutine());

        // The icon is on if either PlayerPrefs key exists and off if neither does; Show applies
        // the same rule.
        if (PlayerPrefs.HasKey("NEW_COSTUMES") || PlayerPrefs.HasKey("NEW_DECK_PROGRESS"))
        {
            ShowAttentionIcon();
        }
        else
        {
            HideAttentionIcon();
        }
    }
    public void ShowQuestCompleteInfo(List<Quest> quests) {
        _questCompleteInfo.Show(quests);
    }
    /// <summary>
    /// The wait uses the length layer 0 reports right after the trigger is set; the button becomes
    /// interactable only when it ends.
    /// </summary>
    private IEnumerator ShowAvatarMiniButtonCoroutine() {
        AvatarMiniButton.GetComponent<Animator>().SetTrigger("Show");
        yield return new WaitForSeconds(AvatarMiniButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        AvatarMiniButton.GetComponent<Button>().interactable = true;
    }
    private bool _miniBtnShown = false;
    private bool IsMiniButtonAlreadyShown()
    {
        return _miniBtnShown;
    }
    

    /// <summary>
    /// No shown check: every call restarts the hide animation and clears _miniBtnShown, which lets
    /// the next ShowAvatarMiniButton run.
    /// </summary>
    public void HideAvatarMiniButton()
    {
        AvatarMiniButton.GetComponent<Button>().interactable = false;
		_miniBtnShown = false;
        if (_hideCoroutine != null) {
            StopCoroutine(_hideCoroutine);
        }
        _hideCoroutine = StartCoroutine(HideAvatarMiniButtonCoroutine());
    }
    /// <summary>
    /// Deactivating only after the wait keeps the button visible while the hide animation plays.
    /// </summary>
    private IEnumerator HideAvatarMiniButtonCoroutine() {
        AvatarMiniButton.GetComponent<Animator>().SetTrigger("Hide");
        yield return new WaitForSeconds(AvatarMiniButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        AvatarMiniButton.SetActive(false);
    }

    public void OnAvatarClick() {
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        if (mainMenu) {
            mainMenu.ShowScr(ScrType.Profile);
        }
    }
    /// <summary>
    /// Both coin labels lead to the shop through OnShopClick.
    /// </summary>
    public void OnSilverCoinsClick() {
        OnShopClick();
    }
    public void OnGoldCoinsClick() {
        OnShopClick();
    }
	public void OnInfoClick() {
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        if (mainMenu) {
            mainMenu.ShowScr(ScrType.Credits);
        }
    }
	public void OnShopClick() {
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        if (mainMenu) {
            mainMenu.ShowScr(ScrType.Shop);
        }
    }
    public void OnLoginClick() {
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        if (mainMenu) {
            mainMenu.ShowScr(ScrType.Login);
        }
    }
    public void OnQuestsClick() {
        // The sound plays before the lookup, so it plays even when no MainMenu exists.
        AudioManager.PlaySound(Sounds.Click);
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        if (mainMenu) {
            mainMenu.ShowScr(ScrType.Quests);
        }
    }
    public void Hide() {
        // Disabling the Canvas stops drawing but leaves the GameObject active, so its coroutines
        // keep running.
        GetComponent<Canvas>().enabled = false;
    }
    public void Show() {
        // Showing rechecks both markers, so changes made while hidden appear on return.
        GetComponent<Canvas>().enabled = true;
        CheckForQuestAttentionIcon();
        if (PlayerPrefs.HasKey("NEW_COSTUMES") || PlayerPrefs.HasKey("NEW_DECK_PROGRESS"))
        {
            ShowAttentionIcon();
        }
        else
        {
            HideAttentionIcon();
        }
    }
    [SerializeField]
    private Image _questAttention;
    public void CheckForQuestAttentionIcon() {
        // On when any current quest's progress has reached its cap; an empty quest list leaves it
        // off.
        _questAttention.enabled = ProfileManager.GetCurrentProfile().CurrentQuests.Any(x => x.currProgress >= x.cap);
    }
	public void DisableAvatarButton () {
        this.AvatarMiniButton.GetComponent<Button>().interactable = false;
	}
    public void EnableAvatarButton () {
        this.AvatarMiniButton.GetComponent<Button>().interactable = true;
    }

    public void ShowAttentionIcon()
    {
        _attentionIcon.enabled = true;
    }

    public void HideAttentionIcon()
    {
        _attentionIcon.enabled = false;
    }
}
