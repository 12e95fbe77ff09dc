/*
 * Toggles a link between the current PlayFab account and Facebook. If the profile is already
 * linked, it unlinks and logs out of Facebook. Otherwise it initialises the Facebook SDK if
 * needed, logs in with read permissions and links the access token through PlayFab. After a link
 * it marks the profile linked and, when a user or display name is missing, builds a display name
 * from the Facebook first name. The success paths finish by calling OnReturn on a ScrLogin on the
 * same GameObject, when one exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class PlayfabFacebookAuthExample : MonoBehaviour
{
    private string _message;
    private string _fbName;
    private static readonly List<string> FacebookPermissionKeys = new List<string> { "public_profile", "email", "user_friends" };

    public void StartFb()
    {
        Loader.ShowLoadingIndicator();
        if (ProfileManager.GetCurrentProfile().FacebookLinked)
        {
            UnlinkFacebookAccount();
            return;
        }
        
        // Initialisation finishes in OnFacebookInitialized, which goes on to the login. A user who
        // is already logged in goes straight to linking.
        if (!FB.IsInitialized) 
        {
            FB.Init(OnFacebookInitialized, OnHideUnity);
        }            
        else if (FB.IsLoggedIn)
        {
            LinkFacebookAccount();
        }
            
        else
        {
            FB.LogInWithReadPermissions(FacebookPermissionKeys, OnFacebookLoggedIn);
        }            
    }

    private void OnFacebookInitialized()
    {
        Debug.Log("Logging into Facebook...");
        FB.LogInWithReadPermissions(FacebookPermissionKeys, OnFacebookLoggedIn);
    }

    private void OnFacebookLoggedIn(ILoginResult result)
    {
        // An empty Error counts as success. A cancelled login only hides the loading indicator and
        // links nothing.
        if (result == null || string.IsNullOrEmpty(result.Error))
        {
            if (result.Cancelled)
            {
                Loader.HideLoadingIndicator();
            }
            else
            {
                Debug.Log("Facebook Auth Complete! Access Token: " + AccessToken.CurrentAccessToken.TokenString + "\nLogging into PlayFab...");
                LinkFacebookAccount();
            }
        }
        else
        {
            Debug.Log("Facebook Auth Failed: " + result.Error + "\n" + result.RawResult);
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.ERROR, ("Facebook Auth Failed: " + result.Error + "\n" + result.RawResult), null);
        }
    }

    private void OnPlayfabFacebookAuthComplete(LoginResult result)
    {
        Debug.Log("PlayFab Facebook Auth Complete. Session ticket: " + result.SessionTicket);
    }

    private void OnPlayfabFacebookAuthFailed(PlayFabError error)
    {
        Debug.Log("PlayFab Facebook Auth Failed: " + error.GenerateErrorReport());
    }

    /// <summary>
    /// Stores the text and shows it in a popup titled UIStrings.ERROR when error is true, and "FB"
    /// otherwise.
    /// </summary>
    public void SetMessage(string message, bool error = false)
    {
        _message = message;

        if (error == true)
        {
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.ERROR, message, null);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowInfo("FB", message, null);
        }
    }

    private void OnError(PlayFabError error)
    {
        // This Facebook account already belongs to another PlayFab account, so instead of linking,
        // the player is logged in with the Facebook token and OnGetPlayerInfoSuccess runs
        // afterwards.
        if(error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
        {
            var accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            Singleton<PlayFabManager>.Instance.LoginWithFacebook(accessToken.TokenString, OnGetPlayerInfoSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError, false);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowPlayFabError(error);
        }
    }

    /// <summary>
    /// Every call here uses the default of false, so PlayFab returns an error rather than moving a
    /// link held by another account, and OnError handles that error.
    /// </summary>
    private void LinkFacebookAccount(bool forceLink = false)
    {
        Loader.ShowLoadingIndicator();
        PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest()
        {
            AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString,
            ForceLink = forceLink
        },
        OnLinkFacebookSuccess,
        OnError);
    }
    private void OnLinkFacebookSuccess(LinkFacebookAccountResult result)
    {
        ProfileManager.GetCurrentProfile().LinkFbAccount();

        // A display name is fetched from Facebook only when the user name or the display name is
        // missing; otherwise the link is reported straight away.
        if (!ProfileManager.GetCurrentProfile().HasUserName() || !ProfileManager.GetCurrentProfile().HasDisplayName())
        {
            Debug.Log("Update profile name");
            FB.API("/me?fields=first_name", HttpMethod.GET, UpdateUserDisplayName);
        }
        else
        {
            Debug.Log("@OnLinkFacebookSuccess");
            Singleton<PopUpManager>.Instance.ShowInfo("FB", UIStrings.FB_LINKED, null);

            if (GetComponent<ScrLogin>() != null)
            {
                GetComponent<ScrLogin>().OnReturn();
            }            
        }
    }

    private void UnlinkFacebookAccount()
    {
        PlayFabClientAPI.UnlinkFacebookAccount(new UnlinkFacebookAccountRequest(), OnUnlinkFacebookSuccess, Singleton<PopUpManager>.Instance.ShowPlayFabError);
        // The Facebook logout runs right after the unlink request is sent, without waiting for its
        // result.
        if (FB.IsLoggedIn) FB.LogOut();
    }

    private void OnUnlinkFacebookSuccess(UnlinkFacebookAccountResult result)
    {
        ProfileManager.GetCurrentProfile().UnlinkFbAccount();
        Singleton<PopUpManager>.Instance.ShowInfo("FB", UIStrings.FB_UNLINKED, null);

        if (GetComponent<ScrLogin>() != null)
        {
            GetComponent<ScrLogin>().OnReturn();
        }
            
    }

    private void OnGetPlayerInfoSuccess()
    {
        Debug.Log("@OnGetPlayerInfoSuccess");
        if(GetComponent<ScrLogin>() != null)
        {
            GetComponent<ScrLogin>().OnReturn();
        }
            
    }

    private void UpdateUserDisplayName(IGraphResult result)
    {
        // The first name is kept in _fbName because the retry in OnUpdateUserDisplayNameError
        // builds its name from it.
        _fbName = result.ResultDictionary["first_name"] as string;
        var displayName = _fbName;

        const int maxDisplayName = 8;

        // Example: a 10-letter name keeps its first 8 letters, because Remove(8, 2) drops the last
        // two.
        if(displayName.Length > maxDisplayName)
        {
            displayName = displayName.Remove(maxDisplayName, displayName.Length - maxDisplayName);
        }

        Singleton<PlayFabManager>.Instance.UpdateUserDisplayName(displayName, OnUpdateDisplayNameSuccess, OnUpdateUserDisplayNameError);
    }

    private void OnUpdateUserDisplayNameError(PlayFabError error)
    {
        if(error.Error == PlayFabErrorCode.NameNotAvailable)
        {
            string random = string.Empty;

            for (int i = 0; i < 4; i++)
            {
                // Range with int bounds excludes the maximum, so each of the four digits is 0 to
                // 8.
                random += UnityEngine.Random.Range(0, 9).ToString();
            }

            string displayName = _fbName;

            const int maxDisplayName = 6;

            if (displayName.Length > maxDisplayName)
            {
                // Example: a 10-letter name becomes its first 6 letters plus four digits such as
                // 3806, 10 characters in all. A name of 6 or fewer letters keeps all its letters.
                displayName = displayName.Remove(maxDisplayName, displayName.Length - maxDisplayName);
            }

            displayName += random;

            // This handler is also the error callback, so a taken name retries with new digits
            // until a name is accepted or a different error is shown.
            Singleton<PlayFabManager>.Instance.UpdateUserDisplayName(displayName, OnUpdateDisplayNameSuccess, OnUpdateUserDisplayNameError);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowPlayFabError(error);
        }
    }

    private void OnUpdateDisplayNameSuccess(UpdateUserTitleDisplayNameResult result)
    {
        ProfileManager.GetCurrentProfile().AppendDisplayName(result.DisplayName);
        
        Debug.Log("@OnUpdateDisplayNameSuccess");
        Singleton<PopUpManager>.Instance.ShowInfo("FB", UIStrings.FB_LINKED, null);

        // Cleared only after success, because the retry path still reads it.
        _fbName = string.Empty;

        if(GetComponent<ScrLogin>() != null)
        {
            GetComponent<ScrLogin>().OnReturn();
        }
            
    }

    /// <summary>
    /// Passed to FB.Init as the callback for when the game is hidden or shown; it only logs.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("@OnHideUnity");
    }
}
