/*
 * Fetches a JSON list of apps, finds this app's entry by package name and builds the list of apps
 * it promotes, then rotates through that list. RequestAppData polls the list URL every 30 seconds
 * until both lists are non-empty, then GetAppResources downloads the current app's icon, banner
 * and video through the Loader on the same GameObject. The rotation index and its counter live in
 * PlayerPrefs, so they survive restarts. The Get methods return whatever has arrived, or null or
 * empty before that.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace LormeTix.CrossPromotion
{
	[Serializable]
	public class AppData
	{
		// JSON VALUE
		public string packageName;
		public string appName;
		public string appDesc;
		public bool active;
		public string iconURL;
		public string bannerURL;
		public string videoURL;
		public string androidLink;
		public string iosLink;
		public string[] promotionPackageName;

		// RUNTIME VALUE
		public Texture2D appIcon;
		public Texture2D appBanner;
		public string appVideo;

		/// <summary>
		/// Fields are read as strings; appactive counts as active only when it parses as 1, and
		/// moregameid is colon-separated, so "a:b" gives the two package names a and b.
		/// </summary>
		public AppData (JSONNode jNode)
		{
			packageName = jNode["appid"].Value;
			appName = jNode["appname"].Value;
			appDesc = jNode["appdesc"].Value;
			active = jNode["appactive"].AsInt == 1;
			iconURL = jNode["appicon"].Value;
			bannerURL = jNode["appbanner"].Value;
			videoURL = jNode["appvideo"].Value;
			androidLink = jNode["androidlink"].Value;
			iosLink = jNode["ioslink"].Value;
			promotionPackageName = jNode["moregameid"].Value.Split(':');
		}

		public bool IconLoaded
		{
			get { 
				return appIcon != null;
			}
		}

		public bool BannerLoaded
		{
			get { 
				return appBanner != null;
			}
		}

		public bool VideoExist
		{
			get { 
				return !string.IsNullOrEmpty(appVideo);
			}
		}

		public bool IsPromote(string packageName)
		{
			foreach (string pName in promotionPackageName) 
			{
				if (pName.Equals(packageName))
				{
					return true;
				}
			}
			return false;
		}
	}

	public class Controller : MonoBehaviour
	{
		/// <summary>
		/// Set by the first Awake; later copies destroy their own GameObject, so this stays the one
		/// that survives scene loads.
		/// </summary>
		public static Controller instance;

		private Loader loader;
		private AppData myAppData;

		[HideInInspector]
		public UnityEvent bannerReady;
		[HideInInspector]
		public UnityEvent iconReady;
		[HideInInspector]
		public UnityEvent videoReady;
		[HideInInspector]
		public UnityIntEvent metadataReady;

		string getURL = "https://config.example/appdata.txt";

		// Package name of this application
		string packageName = string.Empty;
		List<AppData> allAppData = new List<AppData>();
		List<AppData> promotionAppData = new List<AppData>();

		/// <summary>
		/// Index into promotionAppData kept in PlayerPrefs; RequestAppData wraps it to 0 once it
		/// reaches the list's count.
		/// </summary>
		int ShowingPackage {
			get {
				return PlayerPrefs.GetInt("ShowingPackage", 0);
			}
			set {
				PlayerPrefs.SetInt("ShowingPackage", value);
			}
		}

		/// <summary>
		/// Counts accepted list loads; at 3 it resets and the rotation advances by one app.
		/// </summary>
		int ShowCount
		{
			get {
				return PlayerPrefs.GetInt("ShowCount", 0);
			}
			set {
				PlayerPrefs.SetInt("ShowCount", value);
			}
		}

		void Awake()
		{
			if(instance == null)
			{
				instance = this;
				DontDestroyOnLoad(this.gameObject);
			}  
			else
			{
				Destroy(this.gameObject);
			}

			bannerReady = new UnityEvent();
			iconReady = new UnityEvent();
			videoReady = new UnityEvent();
			metadataReady = new UnityIntEvent();
		}

		public bool isActive {
			get {
				if (myAppData == null)
				{
					return false;
				}
				return myAppData.active;
			}
		}

		/// <summary>
		/// Stays false while this app promotes nothing, so polling goes on and CurrentAppData keeps
		/// returning null.
		/// </summary>
		bool isReady {
			get {
				return allAppData.Count > 0 && promotionAppData.Count > 0;
			}
		}

		AppData CurrentAppData
		{
			get {
				if (!isReady)
				{
					return null;
				}
				return promotionAppData[ShowingPackage];
			}
		}

		/// <summary>
		/// Needs a Loader on the same GameObject, and packageName must equal some appid in the list
		/// for anything to be promoted.
		/// </summary>
		public void Init(string packageName)
		{
			loader = GetComponent<Loader>();
			this.packageName = packageName;
			StartCoroutine(RequestAppData());
		}

		IEnumerator RequestAppData()
		{
			while (!isReady)
			{
				loader.GetText(getURL, (result) => 
				{
					// A reply that comes after the list is ready changes nothing. An earlier reply's
					// entries are replaced by this one's.
					if (!string.IsNullOrEmpty(result) && !isReady)
					{
						allAppData.Clear();
						JSONArray rootNode = JSON.Parse(result) as JSONArray;

						foreach (JSONNode childNode in rootNode)
						{
							AppData data = new AppData(childNode);
							allAppData.Add(data);
							if (data.packageName.Equals(packageName))
							{
								myAppData = data;
							}
						}
						
						foreach (AppData data in allAppData)
						{
							// promotionAppData is not cleared between replies, so Contains keeps
							// an app from being added twice; with no own entry nothing is added.
							if (myAppData != null && myAppData.IsPromote(data.packageName) && !promotionAppData.Contains(data))
							{
								promotionAppData.Add(data);
							}
						}
						
						// Example: with three promoted apps, index 2 and ShowCount 2, this load
						// sets ShowCount to 0 and the index to 3, which the next check wraps to 0.
						ShowCount++;
						if (ShowCount >= 3)
						{
							ShowCount = 0;
							ShowingPackage++;
						}

						if (ShowingPackage >= promotionAppData.Count)
						{
							ShowingPackage = 0;
						}

						// Fires even when promotionAppData is empty, in which case the index has
						// just been forced to 0.
						metadataReady.Invoke(ShowingPackage);	
						// Only the current app's assets are downloaded. The others load when the
						// rotation reaches them. A list that promotes nothing for this app has none.
						if (isReady)
						{
							GetAppResources();
						}
					}
				});
				yield return new WaitForSeconds(30);
			}
		}

		/// <summary>
		/// Asks the Android package manager for a launch intent through Unity's Java bridge, so it
		/// applies only on Android; a null intent or any exception counts as not installed.
		/// </summary>
		bool CheckAppInstallation(string bundleId)
		{
			bool returns = false;
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject launchIntent = null;

			try 
			{
			     launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
				if (launchIntent == null)
				{
					returns = false;
				}
				else
				
				{
					returns = true;
				}
					
		 	}
			catch (System.Exception) 
			{
				returns = false;
			}
			return returns;
		}

		/// <summary>
		/// Each asset is requested only if not yet present, so coming back to an app in the
		/// rotation reuses what was loaded before.
		/// </summary>
		private void GetAppResources()
		{
			float iconLoadTime = 0f;
			float bannerLoadTime = 0f;
			float videoLoadTime = 0f;

			if (!CurrentAppData.IconLoaded)
			{
				iconLoadTime = Time.time;
				loader.GetImage(CurrentAppData.iconURL, (result) => 
				{
					CurrentAppData.appIcon = result;
					iconReady.Invoke();
				});
			}

			if (!CurrentAppData.BannerLoaded)
			{
				bannerLoadTime = Time.time;
				loader.GetImage(CurrentAppData.bannerURL, (result) => 
				{
					CurrentAppData.appBanner = result;
					bannerReady.Invoke();
				});
			}

			if (!CurrentAppData.VideoExist)
			{
				videoLoadTime = Time.time;
				loader.GetVideo(CurrentAppData.videoURL, (result) => 
				{
					CurrentAppData.appVideo = result;
					videoReady.Invoke();
				});
			}
		}

		public Texture2D GetIcon() 
		{
			if (CurrentAppData != null && CurrentAppData.IconLoaded)
			{
				return CurrentAppData.appIcon;
			}
			return null;
		}

		public Texture2D GetBanner() 
		{
			if (CurrentAppData != null && CurrentAppData.BannerLoaded)
			{
				return CurrentAppData.appBanner;
			}
			return null;
			
		}

		/// <summary>
		/// Returns null, not empty, while the current app's video path has not arrived.
		/// </summary>
		public string GetVideo()
		{
			if (CurrentAppData != null)
			{
				return CurrentAppData.appVideo;
			}
			return string.Empty;
		}

		public string GetStoreURL()
		{
			if (CurrentAppData != null)
			{
				return CurrentAppData.androidLink;
			}
			return string.Empty;
		}
	}
}
