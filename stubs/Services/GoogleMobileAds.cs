// Stand-in for the Google Mobile Ads SDK (an ad service, not rebuilt): there is no ad server, so a
// load fills at once and fires its loaded callback, unless a test sets NoFill; a show prints the ad and
// completes: an interstitial closes, a rewarded video rewards, then closes.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static bool NoFill;
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { if (!MobileAds.NoFill) OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() => Console.WriteLine("ad: AdMob banner");
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = !MobileAds.NoFill;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("ad: AdMob interstitial");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public void LoadAd(AdRequest request, string adUnitId) => loaded = !MobileAds.NoFill;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("ad: AdMob rewarded video");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal static void Reset()
        {
            instance = null;
            MobileAds.NoFill = false;
        }
    }
}
