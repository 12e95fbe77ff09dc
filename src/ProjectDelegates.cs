/*
 * Groups the callback delegate types used around PlayFab client requests and Facebook login. It
 * declares only signatures, so the class holds no state.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;

public class ProjectDelegates
{
    public delegate void PlayFabRegisterCallback();
    public delegate void PlayFabGetStoreCallback(List<StoreItem> items);
    public delegate void PlayFabItemBuyCallback();
    public delegate void PlayFabCatalogListCallback(List<CatalogItem> catalogItems);
    public delegate void PlayFabGetAccountInfoCallback(GetAccountInfoResult info);
    public delegate void PlayFabGetPlayerInfoCallback();
    /// <summary>
    /// The reset time is nullable, so a handler must cope with a leaderboard that reports none.
    /// </summary>
    public delegate void PlayFabLeaderboardCallback(List<PlayerLeaderboardEntry> leaderboard, DateTime? resetTime);
    public delegate void FacebookLoginCallback(string accessToken, string facebookName, string facebookPictureURL);
    public delegate void PlayFabValidateExecuteCallback(string msg);
    public delegate void PlayFabSyncDataCallback();
    /// <summary>
    /// Failures arrive as the PlayFab SDK's PlayFabError rather than as a string message.
    /// </summary>
    public delegate void PlayFabErrorCallback(PlayFabError error);
    public delegate void AddVirtualCurrencyCallback();
}
