// Stand-in for the Audience Network SDK (an ad service, not rebuilt): there is no ad server, so a load
// fills at once and fires its DidLoad callback, unless a test sets NoFill; a show prints the ad and
// completes: an interstitial closes, a rewarded video completes, then closes.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public static class AudienceNetworkAds
    {
        internal static bool NoFill;
    }

    public enum AdSize { BANNER_HEIGHT_50 }
    public enum AdPosition { BOTTOM }

    public class InterstitialAd
    {
        bool loaded;
        public Action InterstitialAdDidLoad, InterstitialAdDidClose;
        public InterstitialAd(string placementId) { }
        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            loaded = !AudienceNetworkAds.NoFill;
            if (loaded) InterstitialAdDidLoad?.Invoke();
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("ad: Audience Network interstitial");
            InterstitialAdDidClose?.Invoke();
        }
    }

    public class RewardedVideoAd
    {
        bool loaded;
        public Action RewardedVideoAdDidLoad, RewardedVideoAdDidClose, RewardedVideoAdComplete;
        public RewardedVideoAd(string placementId) { }
        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            loaded = !AudienceNetworkAds.NoFill;
            if (loaded) RewardedVideoAdDidLoad?.Invoke();
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("ad: Audience Network rewarded video");
            RewardedVideoAdComplete?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
        }
    }

    public class AdView : UnityEngine.Object
    {
        public Action AdViewDidLoad;
        public AdView(string placementId, AdSize size) { }
        public void Register(GameObject gameObject) { }
        public void LoadAd() { if (!AudienceNetworkAds.NoFill) AdViewDidLoad?.Invoke(); }
        public void Show(AdPosition position) => Console.WriteLine("ad: Audience Network banner");
        public void Dispose() => destroyed = true;
    }
}
