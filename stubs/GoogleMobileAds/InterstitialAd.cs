// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds.Api), the ads service: not rebuilt.
// Only the interstitial GameAdMobMgr shows: it loads at once, prints when shown and closes in the next
// frame, as a player closes it.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        private readonly string mAdUnitId;
        private bool mIsLoaded;

        public InterstitialAd(string adUnitId) { mAdUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { mIsLoaded = true; }

        public bool IsLoaded() { return mIsLoaded; }

        public void Show()
        {
            if (mIsLoaded == false)
                return;
            mIsLoaded = false;
            UnityEngine.Debug.Log("Interstitial shown: " + mAdUnitId);
            UnityEngine.EngineHost.CallNextFrame(() =>
            {
                if (OnAdClosed != null)
                    OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
