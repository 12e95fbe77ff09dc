// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): no Facebook here, so nobody is ever signed in.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            // Fixed at false here, unlike the SDK, which reports whether a user is signed in.
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            EngineHost.Post(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // No login dialog here: the callback gets a cancelled result, where the SDK asks the
            // user to sign in.
            EngineHost.Post(() => callback?.Invoke(new FacebookResult(null, true)));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            EngineHost.Post(() => callback?.Invoke(new FacebookResult("not signed in", false)));
        }

        private class FacebookResult : ILoginResult, IGraphResult
        {
            public FacebookResult(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
                ResultDictionary = new Dictionary<string, object>();
            }

            public string Error { get; }

            public bool Cancelled { get; }

            public string RawResult
            {
                get { return Error == null ? "{\"cancelled\":true}" : "{\"error\":\"" + Error + "\"}"; }
            }

            public IDictionary<string, object> ResultDictionary { get; }
        }
    }
}
