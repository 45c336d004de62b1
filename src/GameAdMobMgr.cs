using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Shows the interstitial ad where the lobby asks for one, and calls the caller back when it
/// closes, or at once when none is loaded or airplane mode is on.
/// </summary>
public class GameAdMobMgr : MonoBehaviour
{
    // ====================================================================================================
    #region instance vars

    public GameManager vManager;

    /// <summary>
    /// Set when a popup was opened by a click, so its close may show an interstitial once.
    /// </summary>
    public bool aIsClickOpenPopup { get; set; }

    private const string cInterstitialUnitId = "JumpLobbyInterstitial";

    private InterstitialAd mInterstitial;

    private Action mOnClosed;

    #endregion



    // ====================================================================================================
    #region 유니티 인터페이스

    void Start()
    {
        mInterstitial = new InterstitialAd(cInterstitialUnitId);
        mInterstitial.OnAdClosed += _OnInterstitialClosed;
        mInterstitial.LoadAd(new AdRequest.Builder().Build());
    }

    #endregion



    // ====================================================================================================
    #region public

    public bool IsPlayCountOver()
    {
        return (int)vManager.vUserData.aPlayCount >= GameConfig.get.aInterstitialPlayCount;
    }

    public void RequestInterstitial(Action pOnClosed)
    {
        if (vManager.aIsAirplaneModeOn == true || mInterstitial == null || mInterstitial.IsLoaded() == false)
        {
            pOnClosed();
            return;
        }

        mOnClosed = pOnClosed;
        vManager.vAnalytics.LogAdmobInterstitialShow();
        mInterstitial.Show();
    }

    #endregion



    // ====================================================================================================
    #region private

    private void _OnInterstitialClosed(object pSender, EventArgs pArgs)
    {
        // The next one loads before the caller goes on.
        mInterstitial.LoadAd(new AdRequest.Builder().Build());

        Action lOnClosed = mOnClosed;
        mOnClosed = null;
        lOnClosed();
    }

    #endregion
}
