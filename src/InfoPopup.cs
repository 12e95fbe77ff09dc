/*
 * A popup for messages and yes/no questions, including PlayFab errors shown as the game's own
 * texts. ShowConfirm fills in the texts, keeps both callbacks and shows the decline button only
 * when a choice is asked; ShowInfo is the accept-only form. Either button plays a click and closes
 * through Close, which runs only the callback of the pressed button.
 */
using System;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A message with an accept button, and a decline button when a choice is asked.
[RequireComponent(typeof(CanvasRenderer))]
public class InfoPopup : Popup
{
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _body;
    [SerializeField] private Button _acceptButton;
    [SerializeField] private Button _declineButton;

    private Action _acceptCallback;
    private Action _declineCallback;

    public void ShowInfo(string title, string body, Action callback)
    {
        ShowConfirm(title, body, callback, null, true);
    }

    public void ShowConfirm(string title, string body, Action callback, Action declineCallback, bool onlyAccept)
    {
        Show();
        _title.text = title;
        _body.text = body;
        _acceptCallback = callback;
        _declineCallback = declineCallback;
        _declineButton.gameObject.SetActive(!onlyAccept);
    }

    public void ShowPlayFabError(PlayFabError error, Action callback)
    {
        ShowInfo(UIStrings.ERROR, GetErrorText(error), callback);
    }

    public void OnAccept()
    {
        AudioManager.PlaySound(Sounds.Click);
        Close(_acceptCallback);
    }

    public void OnDecline()
    {
        AudioManager.PlaySound(Sounds.Click);
        Close(_declineCallback);
    }

    public override PopupType GetPopupType()
    {
        return PopupType.Info;
    }

    // The popup is hidden before the callback runs, so the callback may show it again.
    private void Close(Action callback)
    {
        // Both callbacks are cleared before the call, so a popup reopened from inside the callback
        // keeps its new callbacks.
        _acceptCallback = null;
        _declineCallback = null;
        Hide();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Error codes with no text of their own fall back to the server's message. The two
    /// login-credential codes share one text, as do the two name-taken codes.
    /// </summary>
    private string GetErrorText(PlayFabError error)
    {
        switch (error.Error)
        {
            case PlayFabErrorCode.AccountNotFound:
                return UIStrings.ACCOUNT_NOT_FOUND;
            case PlayFabErrorCode.AccountBanned:
                return UIStrings.ACCOUNT_BANNED;
            case PlayFabErrorCode.InvalidUsernameOrPassword:
            case PlayFabErrorCode.InvalidEmailOrPassword:
                return UIStrings.WRONG_PASSWORD;
            case PlayFabErrorCode.InvalidPassword:
                return UIStrings.INVALID_PASSWORD;
            case PlayFabErrorCode.InvalidUsername:
                return UIStrings.INVALID_USERNAME;
            case PlayFabErrorCode.UsernameNotAvailable:
            case PlayFabErrorCode.NameNotAvailable:
                return UIStrings.USERNAME_NOT_AVAILABLE;
            case PlayFabErrorCode.EmailAddressNotAvailable:
                return UIStrings.EMAIL_NOT_AVAILABLE;
            default:
                return error.ErrorMessage;
        }
    }
}
