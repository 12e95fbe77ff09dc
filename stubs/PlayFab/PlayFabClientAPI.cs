// Stand-in for the PlayFab client SDK (PlayFab.PlayFabClientAPI, PlayFabSettings): calls the in-process title and answers on a later frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.SharedModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        private static string _titleId;

        public static string TitleId
        {
            get => _titleId ??= Title.Config.TitleId;
            set => _titleId = value;
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return Title.LoggedIn;
        }

        private static void Call<TResult>(PlayFabRequestCommon request, Func<TResult> handler, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData, [CallerMemberName] string api = null) where TResult : PlayFabResultCommon
        {
            Title.Load();
            TResult result = null;
            PlayFabError error = null;
            try
            {
                result = handler();
                result.Request = request;
                result.CustomData = customData;
                Title.Save();
            }
            catch (PlayFabException e)
            {
                bool auth = e.Code == PlayFabErrorCode.NotAuthenticated;
                error = new PlayFabError
                {
                    ApiEndpoint = "/Client/" + api,
                    HttpCode = auth ? 401 : 400,
                    HttpStatus = auth ? "Unauthorized" : "BadRequest",
                    Error = e.Code,
                    ErrorMessage = e.Message,
                    ErrorDetails = e.DetailKey == null ? null : new Dictionary<string, List<string>> { { e.DetailKey, new List<string> { e.Message } } },
                    CustomData = customData
                };
            }
            EngineHost.Post(() =>
            {
                if (error == null)
                {
                    resultCallback?.Invoke(result);
                }
                else if (errorCallback != null)
                {
                    errorCallback(error);
                }
                else
                {
                    Debug.LogError(error.GenerateErrorReport());
                }
            });
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.LoginWithDevice(request.AndroidDeviceId, request.CreateAccount == true), resultCallback, errorCallback, customData);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.LoginWithPassword(request.Username, null, request.Password), resultCallback, errorCallback, customData);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.LoginWithPassword(null, request.Email, request.Password), resultCallback, errorCallback, customData);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.LoginWithFacebook, resultCallback, errorCallback, customData);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.Register(request), resultCallback, errorCallback, customData);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.AddUsernamePassword(request), resultCallback, errorCallback, customData);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.LinkDevice(request.AndroidDeviceId, request.ForceLink == true), resultCallback, errorCallback, customData);
        }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.UnlinkDevice(request.AndroidDeviceId), resultCallback, errorCallback, customData);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => { Title.LoginWithFacebook(); return new LinkFacebookAccountResult(); }, resultCallback, errorCallback, customData);
        }

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.UnlinkFacebook, resultCallback, errorCallback, customData);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.SendRecoveryEmail(request.Email), resultCallback, errorCallback, customData);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetAccountInfo(request), resultCallback, errorCallback, customData);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.UpdateDisplayName(request.DisplayName), resultCallback, errorCallback, customData);
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.UpdateAvatarUrl(request.ImageUrl), resultCallback, errorCallback, customData);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.WriteEvent, resultCallback, errorCallback, customData);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.CombinedInfo(request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams()), resultCallback, errorCallback, customData);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.GetInventory, resultCallback, errorCallback, customData);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.GetTime, resultCallback, errorCallback, customData);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetNews(request.Count), resultCallback, errorCallback, customData);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetTitleData(request.Keys), resultCallback, errorCallback, customData);
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetReadOnlyData(request.Keys), resultCallback, errorCallback, customData);
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.ModifyCurrency(request.VirtualCurrency, request.Amount, 1), resultCallback, errorCallback, customData);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.ModifyCurrency(request.VirtualCurrency, request.Amount, -1), resultCallback, errorCallback, customData);
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetStore(request.CatalogVersion, request.StoreId), resultCallback, errorCallback, customData);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.Purchase(request), resultCallback, errorCallback, customData);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.Consume(request.ItemInstanceId, request.ConsumeCount), resultCallback, errorCallback, customData);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.UpdateStatistics(request.Statistics ?? new List<StatisticUpdate>()), resultCallback, errorCallback, customData);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetLeaderboard(request), resultCallback, errorCallback, customData);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetLeaderboardAroundPlayer(request), resultCallback, errorCallback, customData);
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.AddFriend(request), resultCallback, errorCallback, customData);
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.RemoveFriend(request.FriendPlayFabId), resultCallback, errorCallback, customData);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.GetFriends(request.ProfileConstraints), resultCallback, errorCallback, customData);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.RefuseReceipt<ValidateGooglePlayPurchaseResult>, resultCallback, errorCallback, customData);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, Title.RefuseReceipt<ValidateIOSReceiptResult>, resultCallback, errorCallback, customData);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(request, () => Title.Execute(request), resultCallback, errorCallback, customData);
        }
    }
}
