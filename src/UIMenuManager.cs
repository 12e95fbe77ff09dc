/*
 * Base for menu controllers that switch between the screens listed in _UIScreens. Awake keeps the
 * first instance as the static singleton, destroys later ones, and initializes and hides every
 * screen. ShowScr ignores a request for the current type and may open a login popup instead.
 * Otherwise ShowScrCoroutine records the new type, hides visible screens in turn, sets up TopPanel
 * from the target's ShowTopPanel and shows the target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using TMPro;
using UnityEngine.UI;

public abstract class UIMenuManager : MonoBehaviour
{
    [SerializeField]
    protected List<UIPanel> _UIScreens = new List<UIPanel>();
    protected ScrType _currentScrType;
    public ScrType _previousScrType { get; protected set;}


    public static UIMenuManager instance = null;

    protected UIPanel GetPanelByType(ScrType type)
    {
        return _UIScreens.Find(x => x.Type == type);
    }

    /// <summary>
    /// Find returns null when no panel has this type, so the type must be in the list.
    /// </summary>
    protected Scr GetScreenByType(ScrType type)
    {
        return _UIScreens.Find(x => x.Type == type).Screen;
    }

    protected IEnumerator HideAllScr() {
        foreach (var item in _UIScreens)
        {
            if (item != null && item.Screen.IsVisible())
            {
                item.Screen.Hide();
                float overTime = item.Screen.GetAnimationLength();
                // Waits 70% of each hidden screen's animation before hiding the next, so the hides
                // overlap; a 1 s animation gives a 0.7 s wait. Screens that are not visible add no
                // wait.
                yield return new WaitForSeconds(overTime - (overTime*0.3f));
            }
        }
    }

    public virtual void ShowScr(ScrType type) {
        if(_currentScrType == type) {
            Debug.Log("same scr type "+_currentScrType+" : "+ type);
            return;
        }
        // This is recorded before the login checks, so it changes even when a popup stops the
        // switch.
        _previousScrType = _currentScrType;
        Debug.Log("@ShowScr: " + type);
        Scr screen = GetScreenByType(type);

        if (screen.OnlyConnected() && !PlayFabManager.Instance.IsClientLoggedIn())
        {
        }

        if(type == ScrType.Login)
        {
            // Asking for Login while a user name or Facebook link exists opens a confirm popup.
            // Its action, LogOut, shows the Login screen directly through ShowScrCoroutine and
            // skips these checks.
            if(ProfileManager.GetCurrentProfile().HasUserName() || ProfileManager.GetCurrentProfile().FacebookLinked) {

                PopUpManager.Instance.ShowConfirm(UIStrings.LOGIN, UIStrings.ALREADY_LOGIN_IN,
                        LogOut, null, false);
                return;

            } 
        }


        if (screen.OnlyLoggedIn())
        {
            Debug.Log("@OnlyLoggedIn");
            Debug.Log(string.IsNullOrEmpty(ProfileManager.GetCurrentProfile().UserName));
            // A screen that needs a login is refused for a profile with neither a Facebook link
            // nor a user name, and the Login screen is offered instead.
            if(!ProfileManager.GetCurrentProfile().FacebookLinked && !ProfileManager.GetCurrentProfile().HasUserName())
            {

                PopUpManager.Instance.ShowConfirm(UIStrings.LOGIN_REQ, UIStrings.MUST_BE_LOGIN_IN,
                        ShowLoginScr, null, false);
                return;
            }
        }
        
        StartCoroutine(ShowScrCoroutine(type));
    }

    protected IEnumerator ShowScrCoroutine(ScrType type) {
        // Set before the hide wait, so a repeated ShowScr for this type during the transition is
        // ignored.
        _currentScrType = type;
        TopPanel.Instance.DisableAvatarButton();
        yield return StartCoroutine(HideAllScr());

        Scr screen = GetScreenByType(type);
        if (screen.ShowTopPanel()) {
            TopPanel.Instance.EnableAvatarButton();
            TopPanel.Instance.ShowAvatarMiniButton();
        }
        else {
            TopPanel.Instance.HideAvatarMiniButton();
        }


        screen.Show();

    }

	protected virtual void Awake () {
		if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }


        foreach (var item in _UIScreens)
        {
            item.Screen.Init(this);
            item.Screen.HideImmiedietly();
        }

        // None differs from every real screen, so the first ShowScr of any real screen passes the
        // same-type check.
        _currentScrType = ScrType.None;
    }

    private void LogOut() {
        StartCoroutine(ShowScrCoroutine(ScrType.Login));
    }

    private void OnLogOutSuccess(PlayFab.ClientModels.UnlinkAndroidDeviceIDResult result)
    {
        StartCoroutine(ShowScrCoroutine(ScrType.Login));
        ProfileManager.ClearCurrentProfile();
    }

    public void ShowLoginScr()
    {
        ShowScr(ScrType.Login);
    }

    public static ScrType GetCurrentScrType() { return instance._currentScrType; }
	
}
