/*
 * Connects the player to Facebook through the Facebook.Unity SDK: sign-in, a link share and an
 * access-token refresh, each with its day limit or reward rule kept in vPPFFaceBook. A successful
 * login pays the first-login reward once, reports it to the server, then has GameAuthenticate sign
 * in again; a completed share pays, counts and reports its reward. SetServerData loads the
 * server's copy of that state into vPPFFaceBook.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in, feed share and token refresh, with their rewards and day rules kept in
/// vPPFFaceBook. A login links the server account to the Facebook user.
/// </summary>
public class GameFaceBook : MonoBehaviour
{
    // ====================================================================================================
    #region instance vars

    public GameManager vManager;

    public PPFFaceBook vPPFFaceBook = new PPFFaceBook();

    private static readonly string[] cReadPermissions = new string[] { "public_profile", "email" };

    #endregion



    // ====================================================================================================
    #region 유니티 인터페이스

    void Awake()
    {
        FB.Init();
    }

    #endregion



    // ====================================================================================================
    #region public

    public void RequestLoginWithReadPermissions()
    {
        FB.LogInWithReadPermissions(cReadPermissions, _OnLogin);
    }

    /// <summary>
    /// Once a local day.
    /// </summary>
    public void RequestFeedShare()
    {
        if (vPPFFaceBook.GetAvailableDailyFeedShare() == false)
            return;

        // The shared link is the configured more-games page; the result comes back to
        // _OnFeedShare.
        FB.ShareLink(new Uri(GameConfig.get.aVelrovoAndroidMoreGameUrl), callback: _OnFeedShare);
    }

    /// <summary>
    /// Once a local day.
    /// </summary>
    public void RequestRefreshAccessToken()
    {
        if (vPPFFaceBook.GetAvailableDailyRefreshToken() == false)
            return;

        FB.Mobile.RefreshCurrentAccessToken((IAccessTokenRefreshResult pResult) =>
        {
            // The day is marked only on a successful refresh, so a failed one may be tried again
            // the same day.
            if (string.IsNullOrEmpty(pResult.Error) == true)
                vPPFFaceBook.SetDailyRefreshToken();
        });
    }

    /// <summary>
    /// The server's copy of the Facebook login, feed count and feed time.
    /// </summary>
    public void SetServerData(object pUserInfo)
    {
        Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;

        // Values are read through ToString and int.Parse because the network layer gives JSON
        // numbers as long; a FACEBOOK_LOGIN above 0 marks the first-login reward as taken.
        if (int.Parse(lUserInfo["FACEBOOK_LOGIN"].ToString()) > 0)
            vPPFFaceBook.SetFirstLogin();
        vPPFFaceBook.SetFeedShareCount(int.Parse(lUserInfo["FACEBOOK_FEED_COUNT"].ToString()));
        // DateTime.Parse reads the feed time with the current culture's date rules.
        vPPFFaceBook.SetDailyFeedShare(DateTime.Parse(lUserInfo["FACEBOOK_FEED_TIME"].ToString()));
    }

    public void LogOut()
    {
        FB.LogOut();
    }

    #endregion



    // ====================================================================================================
    #region private

    private void _OnLogin(ILoginResult pResult)
    {
        // The check is FB.IsLoggedIn, not the result, so a cancelled or failed login changes
        // nothing.
        if (FB.IsLoggedIn == false)
            return;

        if (vPPFFaceBook.GetAvailableFirstLogin() == true)
        {
            int lReward = vPPFFaceBook.GetFirstLoginReward();
            // Gold is granted locally first, and the empty delegate drops the server's answer, so
            // the reward stands even when the report fails.
            vManager.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.FaceBookFirstLogin, lReward);
            vPPFFaceBook.SetFirstLogin();
            vManager.aNetworkProtocol.Request_FaceBook_FirstLogin(lReward, DateTime.Now, null, (string pError, object pUserInfo) => { });
            vManager.vAnalytics.LogFaceBookFirstLogin();
        }

        // Signs in again, now keyed by the Facebook user, which links the account.
        vManager.vGameAuthenticate.RequestAuthInfo();
    }

    private void _OnFeedShare(IShareResult pResult)
    {
        if (string.IsNullOrEmpty(pResult.Error) == false || pResult.Cancelled == true)
            return;

        int lReward = vPPFFaceBook.GetFeedShareReward();
        // The count sent is the stored count plus one, e.g. 4 earlier shares make this the 5th;
        // DateTime.Now goes out as both feed time and log time.
        int lCount = vPPFFaceBook.GetFeedShareCount() + 1;
        vManager.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.FaceBookFeedShare, lReward);
        vPPFFaceBook.SetDailyFeedShare();
        vPPFFaceBook.SetFeedShareCount(lCount);
        vManager.aNetworkProtocol.Request_FaceBook_FeedShare(lReward, lCount, DateTime.Now, DateTime.Now, null, (string pError, object pUserInfo) => { });
        vManager.vAnalytics.LogFaceBookFeedShare();
    }

    #endregion
}
