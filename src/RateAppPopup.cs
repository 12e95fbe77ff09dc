/*
 * Runs a star rating popup whose accept step branches on the chosen star. Show disables the accept
 * button and starts the animator. OnStarClick records the star index, fills the images and enables
 * accept. OnRateAppClick then opens the store link or shows a confirm popup that can lead to
 * SendUsEmail, and it closes the popup either way.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rating popup: four or more stars opens the Play Store page, fewer offers a support email;
/// Accept stays disabled until a star is picked.
/// </summary>
public class RateAppPopup : Popup {
    public List<Image> _starImg;

    [SerializeField]
    private Sprite _sprite;

    [SerializeField]
    private Sprite _emptySprite;

    [SerializeField]
    private TextMeshProUGUI _title;

    private const string AndroidRatingURI = "http://play.google.com/store/apps/details?id={0}";
#pragma warning disable 0414
    private const string iOSRatingURI = "itms://itunes.apple.com/us/app/apple-store/{0}?mt=8";
#pragma warning restore 0414

    private string _url;
    private int _stars;

    [SerializeField]
    private Button _accpetButton;

    Animator _animator;

    public RateAppPopup() {
    }
    // Use this for initialization

    protected override void Awake() {
        base.Awake();
        string appId = Application.identifier;

        _animator = GetComponent<Animator>();

        // Fills the {0} slot with the app identifier. OnRateAppClick opens this link only when the
        // result is non-empty.
        _url = AndroidRatingURI.Replace("{0}", Application.identifier);
    }

    public void EnableAcceptButton() {
        _accpetButton.interactable = true;
    }

    public void OnStarClick(int stars) {
        _stars = stars;
        for (int i = 0; i < _starImg.Count; ++i) {
            // The stars value is a zero-based index, so clicking star 2 fills images 0, 1 and 2
            // and empties the rest.
            if (i <= stars) {
                _starImg[i].sprite = _sprite;
            } else {
                _starImg[i].sprite = _emptySprite;
            }
        }
        EnableAcceptButton();
    }

    public void OnRateAppClick() {
        // Because the index is zero-based, a value of 3 or more means the fourth star or higher.
        // Lower choices go to the confirm popup.
        if (_stars > 2) {
            if (!string.IsNullOrEmpty(_url)) {
                Application.OpenURL(_url);
            } else {
                Debug.LogWarning("Unable to open URL, invalid OS");
            }
        } else {
            Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.RATE_APP_TITLE, UIStrings.RATE_APP_BODY, SendUsEmail, null, false);
        }
        Hide();
    }

    void SendUsEmail() {
        string subject = "id:";
        subject += ProfileManager.GetCurrentProfile().PlayerId;
        // Puts the current profile's PlayerId in the subject line, and the body asks the sender to
        // keep the subject.
        Application.OpenURL("mailto:support@studio.example" +
                     "?subject=" + subject +
                     "&body=Please do not remove subject from message.");
    }

    public void OnExit() {
        Hide();
    }

    public override PopupType GetPopupType() {
        return PopupType.RateApp;
    }

    public override void Show() {
        base.Show();
        _accpetButton.interactable = false;
        _animator.enabled = true;
        _title.SetText(UIStrings.RATE_US.ToUpper());

    }

    public override void Hide() {
        base.Hide();
        // Rebind resets the animator to its default state so the next Show plays from the start.
        _animator.Rebind();
        _animator.enabled = false;
    }
}
