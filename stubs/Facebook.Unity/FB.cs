// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in service, not rebuilt.
// Only the members GameFaceBook and AuthFactory call. Every call succeeds at once; the user id comes
// from the device id. The login is kept in the prefs file until logged out, and Init brings it back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }

    public interface IAccessTokenRefreshResult : IResult { }

    internal class Result : ILoginResult, IShareResult, IAccessTokenRefreshResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
    }

    public static class FB
    {
        private const string cLoginPrefKey = "FacebookUserId";

        public static bool IsLoggedIn { get; internal set; }

        /// <summary>
        /// Takes no callbacks and completes at once, whereas the SDK's Init is asynchronous and
        /// reports readiness through a callback.
        /// </summary>
        public static void Init()
        {
            string lUserId = PlayerPrefs.GetString(cLoginPrefKey);
            IsLoggedIn = lUserId.Length > 0;
            AccessToken.CurrentAccessToken = IsLoggedIn ? new AccessToken { UserId = lUserId } : null;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = "fb-" + SystemInfo.deviceUniqueIdentifier };
            IsLoggedIn = true;
            PlayerPrefs.SetString(cLoginPrefKey, AccessToken.CurrentAccessToken.UserId);
            Debug.Log("Facebook logged in: " + AccessToken.CurrentAccessToken.UserId);
            if (callback != null)
                callback(new Result());
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            PlayerPrefs.DeleteKey(cLoginPrefKey);
            Debug.Log("Facebook logged out");
        }

        /// <summary>
        /// Only logs the link and ignores the title, description and photo, where the SDK would
        /// open a share dialog that the user can cancel.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("Facebook shared: " + contentURL);
            if (callback != null)
                callback(new Result());
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                Debug.Log("Facebook access token refreshed");
                if (callback != null)
                    callback(new Result());
            }
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }
}
