/*
 * Wraps the Google Mobile Ads SDK behind IAdNetwork. Init starts the SDK and begins loading one
 * interstitial and the shared rewarded video, and InitBanner loads a bottom smart banner that
 * shows itself once loaded. Each show call reports whether an ad was ready and, shown or not,
 * requests the next ad, so callers can simply try again later. The rewarded callback stored by
 * ShowRewarded fires from the SDK's reward event, not from Show.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
	public class AdmobController : MonoBehaviour, IAdNetwork
	{
		private BannerView bannerView;
	  	private InterstitialAd interstitialAd;
	  	/// <summary>
	  	/// Taken from RewardBasedVideoAd.Instance in Init, so handlers are attached once there and
	  	/// every later request reuses this same object.
	  	/// </summary>
	  	private RewardBasedVideoAd rewardBasedVideo;

	  	/// <summary>
	  	/// Set by each ShowRewarded call, even when no ad is ready, and invoked when the reward
	  	/// event fires.
	  	/// </summary>
	  	private UnityEvent onCompletedEvent;

	  	private string appID = "YOUR_ADMOB_APP_ID";
	  	private string bannerID = "YOUR_ADMOB_BANNER_ID";
	  	private string intersitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	  	private string rewardedID = "YOUR_ADMOB_REWARDED_ID";

		public void Init()
		{
			MobileAds.Initialize(appID);
			AdmobRequestInterstitial();

			rewardBasedVideo = RewardBasedVideoAd.Instance;
			rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += this.RewardBasedVideo_OnAdClosed;
			AdmobRequestRewardBasedVideo();
		}

		public void InitBanner()
		{
			AdmobRequestBanner();
		}

		public bool ShowIntersitial()
		{
			if (interstitialAd != null && interstitialAd.IsLoaded())
			{
				interstitialAd.Show();
				// Requesting right after Show replaces the field with a fresh InterstitialAd, so
				// the next call checks the new ad's load state.
				AdmobRequestInterstitial();
				return true;
			}
			AdmobRequestInterstitial();
			return false;
		}

		public bool IsRewardedReady()
		{
			return (rewardBasedVideo != null && rewardBasedVideo.IsLoaded());
		}

		public bool ShowRewarded(UnityEvent onCompletedEvent)
		{
			this.onCompletedEvent = onCompletedEvent;
			if (IsRewardedReady())
			{
				rewardBasedVideo.Show();
				AdmobRequestRewardBasedVideo();
				return true;
			}
			AdmobRequestRewardBasedVideo();
			return false;
		}

		public bool ShowBanner()
		{
			bannerView.Show();
			return true;
		}

		#region REQUEST METHOD

		private void AdmobRequestBanner()
		{
			// Each call builds a new BannerView whose OnAdLoaded handler calls ShowBanner.
			bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);
			bannerView.OnAdLoaded += this.BannerView_OnAdLoaded;
			AdRequest request = new AdRequest.Builder().Build();
			bannerView.LoadAd(request);
		}

		private void BannerView_OnAdLoaded(object sender, System.EventArgs e)
		{
			ShowBanner();
		}

		private void AdmobRequestInterstitial()
		{
			// Initialize an InterstitialAd.
			interstitialAd = new InterstitialAd(intersitialID);

			interstitialAd.OnAdClosed += this.InterstitialAd_OnAdClosed;

			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			// Load the interstitial with the request.
			interstitialAd.LoadAd(request);
		}

		private void InterstitialAd_OnAdClosed(object sender, System.EventArgs e)
		{
			AdmobRequestInterstitial();
		}

		private void AdmobRequestRewardBasedVideo()
		{
			AdRequest request = new AdRequest.Builder().Build();
			rewardBasedVideo.LoadAd(request, rewardedID);
		}

		public void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			if (onCompletedEvent != null)
			{
				onCompletedEvent.Invoke();
			}
		}

		private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
		{
			AdmobRequestRewardBasedVideo();
		}

		#endregion
	}
}
