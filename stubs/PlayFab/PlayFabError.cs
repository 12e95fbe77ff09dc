// Stand-in for the PlayFab client SDK's error type (PlayFab.PlayFabError, PlayFabErrorCode) as the title stand-in answers it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlayFab
{
    /// <summary>
    /// Only a subset of the SDK's PlayFabErrorCode members is defined here.
    /// </summary>
    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1142,
        InvalidEmailOrPassword = 1143,
        InvalidSessionTicket = 1102,
        NotAuthenticated = 1074,
        UsernameNotAvailable = 1009,
        EmailAddressNotAvailable = 1006,
        NameNotAvailable = 1058,
        InvalidUsername = 1007,
        InvalidPassword = 1008,
        InvalidEmailAddress = 1005,
        AccountAlreadyLinked = 1011,
        LinkedAccountAlreadyClaimed = 1012,
        AccountNotLinked = 1014,
        DeviceNotLinked = 1089,
        InvalidFacebookToken = 1013,
        InvalidReceipt = 1015,
        InsufficientFunds = 1059,
        InvalidVirtualCurrency = 1060,
        WrongVirtualCurrency = 1061,
        WrongPrice = 1062,
        ItemNotFound = 1047,
        StoreNotFound = 1050,
        NoRemainingUses = 1065,
        UsersAlreadyFriends = 1183
    }

    /// <summary>
    /// Unlike the SDK class, this one has no HttpCode, HttpStatus or CustomData fields.
    /// </summary>
    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public string GenerateErrorReport()
        {
            string report = ApiEndpoint + ": " + ErrorMessage;
            if (ErrorDetails != null)
            {
                report += string.Concat(ErrorDetails.Select(d => "\n" + d.Key + ": " + string.Join(", ", d.Value)));
            }
            return report;
        }

        public override string ToString()
        {
            return GenerateErrorReport();
        }
    }

    internal class PlayFabException : Exception
    {
        public PlayFabException(PlayFabErrorCode code, string message, string detailKey = null) : base(message)
        {
            Code = code;
            DetailKey = detailKey;
        }

        public PlayFabErrorCode Code { get; }
        public string DetailKey { get; }
    }
}
