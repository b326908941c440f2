/*
 * Internal interface that returns an email and an access token directly, delivers the ID token
 * through a callback, and takes a rationale string.
 */
namespace GooglePlayGames
{
    using System;

    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        void GetIdToken(String serverClientId, System.Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
