/*
 * Chooses which ad network serves banners, interstitials and rewarded videos: one type per ad
 * kind, read from a remote JSON config, and three network controllers found among the children.
 * Start asks for the config and initializes all three networks; a config that arrives replaces the
 * defaults and shows the banner. Interstitials are spaced by a minimum number of seconds. For
 * interstitials and rewarded videos the named network is tried first, then the other two in a
 * fixed order, while Mediation means AdMob alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using LormeTix.AdNetwork;

namespace LormeTix.Services
{
	public class AdsController : MonoBehaviour
    {
		/// <summary>
		/// Mediation is also what GetType returns for any string it does not recognize.
		/// </summary>
		private enum AdType
		{
			Mediation = 0,
			Admob = 1,
			AudienceNetwork = 2,
			UnityAds = 3,
			Off = 4
		}

		private UnityEvent onCompleteEvent;
		/// <summary>
		/// Becomes true on the first interstitial attempt, after which OpenAdsOnAwake no longer
		/// bypasses the wait.
		/// </summary>
		private bool isAdsFirstTime = false;

		private float timeShowAds = 60f;
		private float timeShowAdsPurchase = 90f;
		/// <summary>
		/// With -1 and the 60-second default, the first attempt passes the time check only once
		/// Time.time reaches 59.
		/// </summary>
		private float lastTimeShowAds = -1f;

		string getURL = "https://config.example/GameAndroid/"; 
		string appid = "com.example.fruitgame";

		AdType bannerAdType = AdType.Admob;
        AdType interAdType = AdType.Admob;
        AdType rewardAdType = AdType.UnityAds;

		/// <summary>
		/// Written from the config's firstTime value; 1 lets the first interstitial attempt skip
		/// the time check.
		/// </summary>
		int OpenAdsOnAwake
        {
            get
            {
                return PlayerPrefs.GetInt("OpenAdsOnAwake", 0);
            }
            set
            {
                PlayerPrefs.SetInt("OpenAdsOnAwake", value);
            }
        }

		/// <summary>
		/// These lookups run GetComponentInChildren on every access, so each controller must sit on
		/// this object or a child of it.
		/// </summary>
		AdmobController Admob 
		{
			get {
				return GetComponentInChildren<AdmobController>();
			}
		}

        AudienceNetworkController FacebookAudienceNetwork
        {
            get
            {
                return GetComponentInChildren<AudienceNetworkController>();
            }
        }
		
        UnityAdsController UnityAds
        {
            get
            {
                return GetComponentInChildren<UnityAdsController>();
            }
        }

		private void Start()
		{
			Debug.Log("ADS LOAD!!!");
			// The config URL is the base address, then the application id, then .txt. The callback
			// runs only on a successful reply; otherwise the Admob, Admob and UnityAds defaults
			// stay and ShowBanner is not called from here.
			LoadAdsConfig(getURL + appid + ".txt", (result) => 
			{
				if (!string.IsNullOrEmpty(result))
				{
					Debug.Log(result);
					SimpleJSON.JSONNode item = SimpleJSON.JSON.Parse(result);
					bannerAdType = GetType(item["banner"].Value);
					interAdType = GetType(item["intersitial"].Value);
					rewardAdType = GetType(item["rewarded"].Value);

					// AsInt yields 0 for a missing key, which lets every interstitial attempt pass
					// the time check.
					timeShowAds = item["timeIntersitialDefault"].AsInt;
					timeShowAdsPurchase = item["timeIntersitialPurchase"].AsInt;
					OpenAdsOnAwake = item["firstTime"].AsInt;
                    ShowBanner();
				}
			});

			// All three networks are initialized whatever the configured types are, since each
			// fallback chain can reach any of them.
			Admob.Init();
            FacebookAudienceNetwork.Init();
            UnityAds.Init();
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "admob" or an empty value gives Mediation.
		/// </summary>
		private AdType GetType(string input)
		{
			if (input.Equals("ADMOB"))
			{
				return AdType.Admob;
			}
			else if (input.Equals("FAN"))
			{
				return AdType.AudienceNetwork;
			}
			else if (input.Equals("UNITY"))
			{
				return AdType.UnityAds;
			}
			else if (input.Equals("OFF"))
			{
				return AdType.Off;
			}
			return AdType.Mediation;
		}

		public bool IsRewardAdLoaded()
		{
			// As ShowRewarded: Mediation shows AdMob alone, Off shows nothing.
			if (rewardAdType == AdType.Mediation)
			{
				return Admob.IsRewardedReady();
			}
			// For any single named network this is true if any of the three is ready, matching the
			// fallback chain in ShowRewarded.
			return rewardAdType != AdType.Off && (Admob.IsRewardedReady() || FacebookAudienceNetwork.IsRewardedReady() || UnityAds.IsRewardedReady());
		}

		public void ShowBanner()
		{
            switch (bannerAdType)
            {
                case AdType.Mediation:
                    Admob.InitBanner();
                    break;
                case AdType.Admob:
                    Admob.InitBanner();
                    break;
                case AdType.AudienceNetwork:
                    FacebookAudienceNetwork.InitBanner();
                    break;
                case AdType.UnityAds:
                    UnityAds.ShowBanner();
                    break;
				case AdType.Off:
					break;

            }
		}

        public void ShowIntersitial()
		{
			// Example: with timeShowAds 60 and a show at 100 seconds, the next attempt passes at
			// 160 or later. A failed show leaves lastTimeShowAds unchanged, so the next call can
			// retry at once.
			if ((Time.time - lastTimeShowAds) >= timeShowAds || (!isAdsFirstTime && OpenAdsOnAwake == 1))
			{
				// Set even when no network had an ad ready.
				isAdsFirstTime = true;
				// Off has no case here, so no interstitial is shown for it.
				switch (interAdType)
				{
					case AdType.Mediation:
						if (Admob.ShowIntersitial())
						{
							lastTimeShowAds = Time.time;
						}
						break;
					case AdType.Admob:
						if (Admob.ShowIntersitial())
            			{
							lastTimeShowAds = Time.time;
            			}
            			else if (FacebookAudienceNetwork.ShowIntersitial())
            			{
							lastTimeShowAds = Time.time;
            			}
						else if (UnityAds.ShowIntersitial())
						{
							lastTimeShowAds = Time.time;
						}
						break;
					case AdType.AudienceNetwork:
						if (FacebookAudienceNetwork.ShowIntersitial())
						{
							lastTimeShowAds = Time.time;
						}
            			else if (Admob.ShowIntersitial())
						{
							lastTimeShowAds = Time.time;
						}
						else if (UnityAds.ShowIntersitial())
            			{
							lastTimeShowAds = Time.time;
            			}
						break;
					case AdType.UnityAds:
            			if (UnityAds.ShowIntersitial())
            			{
							lastTimeShowAds = Time.time;
            			}
						else if (Admob.ShowIntersitial())
						{
							lastTimeShowAds = Time.time;
						}
						else if (FacebookAudienceNetwork.ShowIntersitial())
						{
							lastTimeShowAds = Time.time;
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Logs a viewed-content app event to the Facebook SDK after a successful rewarded show
		/// under any type but Mediation.
		/// </summary>
		public void LogRewardedVideoEvent()
        {
            Facebook.Unity.FB.LogAppEvent(
            Facebook.Unity.AppEventName.ViewedContent);
        }

        public bool ShowRewarded(UnityEvent onCompletedEvent)
        {
            switch (rewardAdType)
            {
                case AdType.Mediation:
                    // Mediation returns AdMob's result with no fallback and no logged event.
                    return Admob.ShowRewarded(onCompletedEvent);
                case AdType.Admob:
                    if (Admob.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    else if (FacebookAudienceNetwork.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    else if (UnityAds.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    break;
                case AdType.AudienceNetwork:
                    if (FacebookAudienceNetwork.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    else if (Admob.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    else if (UnityAds.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    break;
                case AdType.UnityAds:
                    if (UnityAds.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    else if (Admob.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    else if (FacebookAudienceNetwork.ShowRewarded(onCompletedEvent))
                    {
                        LogRewardedVideoEvent();
                        return true;
                    }
                    break;
            }

            // Reached for Off and whenever every network in the chain had nothing ready.
            return false;
        }

		private void LoadAdsConfig(string url, System.Action<string> callback)
		{
			Debug.Log(url);
			StartCoroutine(loadFileFromURL(url, (result) => 
			{
				if (callback != null)
				{
					callback(result.text);
				}
			}));
		}

		/// <summary>
		/// The callback is skipped for an empty URL or a failed request, so LoadAdsConfig never
		/// calls back in those cases.
		/// </summary>
		IEnumerator loadFileFromURL(string url, System.Action<WWW> callback)
		{
			if (!string.IsNullOrEmpty(url))
			{
				using(WWW www = new WWW(url)) 
				{
					yield return www;
					if (www.isDone && www != null && string.IsNullOrEmpty(www.error))
					{
						callback(www);
					}
				}
			}
        }
    }
}
