/*
 * About screen. Init composes one TextMeshPro rich-text block with the current rules type, the app
 * version, credits and a contact link, and labels the policy and terms buttons. The policy and
 * terms buttons open an external page only after a confirmation popup. A hidden button switches
 * the stored rule set on every second click and reloads the menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrInfo : Scr
{
    [SerializeField]
    private Button _policyBtn;
    [SerializeField]
    private Button _rulesBtn;
    [SerializeField]
    private TextMeshProUGUI _text;
    [SerializeField]
    private Button _infoBtn;

    /// <summary>
    /// Counts hidden-button clicks and is reset to 0 after each switch.
    /// </summary>
    private int _clikCnt;

	public override void Init(UIMenuManager menu)
	{
        base.Init(menu);
        // The rich text mixes bold, size and color tags, and the contact line is wrapped in a link
        // tag with id "id_2".
        string text = "<b>" + GameRulesController.GetCurrentGameRules()._rulesType + "</b>"+ "\n<size=70%>telroNia\n" + UIStrings.VERSION + " " + Application.version + 
            "\n\n<size=110%><b>" + UIStrings.PROGRAMMING.ToUpper() + ":</b>\n<size=90%>Alex Morgan" +
            "\n\n<size=110%><b>" + UIStrings.GRAPHICS.ToUpper() + ":</b>\n<size=90%>Sam Taylor" +
            "\nAlex Morgan" 
            + "\n\n<size=110%><b>" + UIStrings.CONTACT.ToUpper() + ":\n<color=#0645AD><u></b><size=90%><link=\"id_2\">support@telronia.example</link></color><b></u>"
            ;
        _text.SetText(text);
        _policyBtn.GetComponentInChildren<TextMeshProUGUI>().SetText(UIStrings.PRIVACY_POLICY.ToUpper());
        _rulesBtn.GetComponentInChildren<TextMeshProUGUI>().SetText(UIStrings.TERMS_OF_USE.ToUpper());
        // The button that shows the player id appears only when the profile has no user name.
        _infoBtn.gameObject.SetActive(!ProfileManager.GetCurrentProfile().HasUserName());

    }

	public void OnInfoClick()
	{
		Singleton<PopUpManager>.Instance.ShowInfo("PLAYER ID", ProfileManager.GetCurrentProfile().PlayerId, null);
	}

    public override void OnBack()
    {
        base.OnBack();
        _menu.ShowScr(ScrType.Main);
    }

    public void OnTermsOfUseClick()
    {
        // Confirming runs OpenURL; cancelling has no callback.
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.WARNING, UIStrings.CLOSE_APP, OpenURL, null, false);
    }

    public void OnPrivacyPolicyClick()
    {
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.WARNING, UIStrings.CLOSE_APP, OpenPolicyURL, null, false);
    }

    void OpenURL()
	{
        Application.OpenURL("http://telronia.example/terms/");
    }

    void OpenPolicyURL()
    {
        Application.OpenURL("http://telronia.example/privacy/");
    }

    public override bool ShowTopPanel()
    {
        return false;
    }

    /// <summary>
    /// Second click switches the rule set. A stored override is removed and the rules fall back to
    /// the system language; otherwise CrazyEights switches to Polish rules and Makao switches to
    /// English rules, and the choice is stored. The menu then reloads.
    /// </summary>
    public void HiddenButtonClick()
    {
        _clikCnt++;
        // Example: the first click leaves the count at 1. The second makes it 2, switches the
        // rules and resets the count, so the third click starts over.
        if (_clikCnt > 1)
        {
            // A stored value means an override is in effect. Deleting it lets SetRules pick the
            // rules from the device language again.
            if (PlayerPrefs.HasKey("CURRENT_RULES"))
            {
                PlayerPrefs.DeleteKey("CURRENT_RULES");
                GameRulesController.SetRules(Application.systemLanguage);
                Loader.Instance.SetGameLogo();
            }
            else
            {
                // Any other rules type stores nothing. The logo is refreshed and the menu reloaded
                // in either case.
                if (GameRulesController.GetCurrentGameRules()._rulesType == RulesType.CrazyEights)
                {
                    GameRulesController.SetRules(SystemLanguage.Polish);
                    PlayerPrefs.SetString("CURRENT_RULES", SystemLanguage.Polish.ToString());
                }
                else if (GameRulesController.GetCurrentGameRules()._rulesType == RulesType.Makao)
                {
                    GameRulesController.SetRules(SystemLanguage.English);
                    PlayerPrefs.SetString("CURRENT_RULES", SystemLanguage.English.ToString());
                }
                Loader.Instance.SetGameLogo();

            }
            _clikCnt = 0;
            Loader.LoadMenu(true, true);
        }
    }
}
