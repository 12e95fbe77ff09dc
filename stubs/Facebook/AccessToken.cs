// Stand-in for the Facebook SDK for Unity (Facebook.Unity.AccessToken): never signed in, so there is no current token.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
    }
}
