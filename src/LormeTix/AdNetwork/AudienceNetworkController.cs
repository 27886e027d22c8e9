/*
 * Implements IAdNetwork on Facebook Audience Network, tracking readiness in three flags that the
 * SDK's load delegates set to true. Init wires and loads the interstitial and rewarded ads. Each
 * close delegate clears its flag and loads the next ad, so a show call succeeds only after a fresh
 * load finishes. InitBanner replaces any earlier banner, and the banner shows itself when its load
 * delegate fires.
 */
using UnityEngine;
using AudienceNetwork;
using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
	public class AudienceNetworkController : MonoBehaviour, IAdNetwork
	{
		private InterstitialAd interstitialAdFAN;
	  	private RewardedVideoAd rewardedVideoAdFAN;
	  	private AdView bannerAdFAN;

	  	private bool isFANInterLoaded;
	  	private bool isFANRewardLoaded;
	  	private bool isFANBannerLoaded;

		/// <summary>
		/// Replaced by every ShowRewarded call, even when no ad is loaded, and invoked from the
		/// rewarded-complete delegate.
		/// </summary>
		private UnityEvent onCompletedEvent = new UnityEvent();
	  	// FACEBOOK ADVERTISING
	  	private string FANIntersitial = "YOUR_FAN_INTERSTITIAL_PLACEMENT_ID";
	  	private string FANRewarded = "YOUR_FAN_REWARDED_PLACEMENT_ID";
	  	private string FANBanner = "YOUR_FAN_BANNER_PLACEMENT_ID";

		public void Init()
		{
			interstitialAdFAN = new InterstitialAd(FANIntersitial);
			interstitialAdFAN.Register(this.gameObject);
			interstitialAdFAN.InterstitialAdDidLoad = delegate ()
			{
				isFANInterLoaded = true;
			};
			interstitialAdFAN.InterstitialAdDidClose = delegate ()
			{
				isFANInterLoaded = false;
				interstitialAdFAN.LoadAd();
			};
			interstitialAdFAN.LoadAd();

			rewardedVideoAdFAN = new RewardedVideoAd(FANRewarded);
			rewardedVideoAdFAN.Register(this.gameObject);
			rewardedVideoAdFAN.RewardedVideoAdDidLoad = delegate ()
			{
				isFANRewardLoaded = true;
			};
			rewardedVideoAdFAN.RewardedVideoAdDidClose = delegate ()
			{
				isFANRewardLoaded = false;
				rewardedVideoAdFAN.LoadAd();
			};
			rewardedVideoAdFAN.RewardedVideoAdComplete = delegate ()
			{
				if (onCompletedEvent != null)
				{
					onCompletedEvent.Invoke();
				}
			};
			rewardedVideoAdFAN.LoadAd();
		}

		public void InitBanner()
		{
			// Disposing the previous AdView before creating another keeps one banner registered to
			// this object.
			if (bannerAdFAN) bannerAdFAN.Dispose();
			bannerAdFAN = new AdView(FANBanner, AdSize.BANNER_HEIGHT_50);
			bannerAdFAN.Register(this.gameObject);
			bannerAdFAN.AdViewDidLoad = delegate ()
			{
				isFANBannerLoaded = true;
				ShowBanner();
			};
			bannerAdFAN.LoadAd();
		}

		public bool ShowIntersitial()
	    {
			if (isFANInterLoaded)
			{
				// No reload is requested here, unlike the AdMob controller; the close delegate set
				// in Init does that.
				interstitialAdFAN.Show();
				return true;
			}
			return false;
	    }

		public bool IsRewardedReady()
		{
			return isFANRewardLoaded;
		}

	    public bool ShowRewarded(UnityEvent onCompletedEvent)
		{
			this.onCompletedEvent = onCompletedEvent;
			if (isFANRewardLoaded)
			{
				rewardedVideoAdFAN.Show();
				return true;
			}
	        return false;
	    }

	    public bool ShowBanner()
	    {
	        if (isFANBannerLoaded)
			{
				bannerAdFAN.Show(AdPosition.BOTTOM);
				return true;
			}
	        return false;
	    }
	}
}
