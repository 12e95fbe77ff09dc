/*
 * Login screen. Show sets the Facebook link or unlink label from the profile, hides the login
 * panel and shows the select panel. Login and Register play the select panel's Hide animation,
 * wait for it to finish, then open the login panel in the chosen mode. The Facebook button hands
 * off to a sign-in component on the same object, and OnReturn saves the profile and returns to the
 * main screen.
 */
using System.Collections;
using System.Collections.Generic;
using hqSignIn;
using TMPro;
using UnityEngine;

public class ScrLogin : Scr
{
	readonly static List<string> FacebookPermissionKeys = new List<string>()
	{
		"public_profile",
		"email",
		"user_friends"
	};

	Animator _loginAnimator;
	Animator _registerAnimator;

	public GameObject _selectPanel;

	[SerializeField] TextMeshProUGUI _fbLabel;
	[SerializeField] TextMeshProUGUI _loginLabel;
	[SerializeField] TextMeshProUGUI _registerLabel;

	[SerializeField]
	public LoginPanel _loginPanel;

	public override void Init(UIMenuManager menu)
	{
		base.Init(menu);
		// The inherited _animator is pointed at the select panel, so LoginShowCoroutine animates
		// that panel. Init must therefore run before any click.
		_animator = _selectPanel.GetComponent<Animator>();
		_loginLabel.SetText(UIStrings.LOGIN);
		_registerLabel.SetText(UIStrings.REGISTER);
	}


	public override void OnBack()
	{
		base.OnBack();
		_menu.ShowScr(ScrType.Main);
	}

	public void RefreshLabels()
	{
	}

	public override void Show()
	{
		base.Show();
		_fbLabel.SetText(ProfileManager.GetCurrentProfile().FacebookLinked ? UIStrings.BTN_FB_UNLINK : UIStrings.BTN_FB_LINK);
		_loginPanel.Hide();
		_selectPanel.SetActive(true);
		RefreshLabels();
		Loader.HideLoadingIndicator();
	}

	public void OnLoginClick()
	{
		StartCoroutine(LoginShowCoroutine(LoginScrType.Login));
	}

	public IEnumerator LoginShowCoroutine(LoginScrType scrType)
	{
		_animator.SetTrigger("Hide");
		// Waits for the length of the animation state playing on layer 0.
		yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
		// The select panel is hidden only after the animation wait, and then the login panel opens
		// in the requested mode.
		_selectPanel.SetActive(false);
		_loginPanel.Show(scrType);
	}

	public void OnRegisterClick()
	{
		StartCoroutine(LoginShowCoroutine(LoginScrType.Register));
	}

	public void OnFbClick()
	{
		GetComponent<PlayfabFacebookAuthExample>().StartFb();
	}

	public void OnReturn()
	{
		_menu.ShowScr(ScrType.Main);
		// The profile is saved before the coin display is refreshed.
		ProfileManager.SaveCurrentProfile();
        Debug.Log(ProfileManager.GetCurrentProfile().GetPlayerName());
		Singleton<TopPanel>.Instance.RefreshCoinsTextImmiedietly();
		Loader.HideLoadingIndicator();
	}

	public override bool OnlyConnected()
	{
		return true;
	}

    public override bool ShowTopPanel()
    {
        return false;
    }


}
