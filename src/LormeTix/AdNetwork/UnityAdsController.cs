/*
 * Implements IAdNetwork on Unity Ads using fixed placement IDs. Readiness is asked of
 * Advertisement.IsReady on each call, so no load state is kept here. Only the rewarded placement
 * passes a result callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

namespace LormeTix.AdNetwork
{
	public class UnityAdsController : MonoBehaviour, IAdNetwork
	{
		private string unityGameID = "YOUR_UNITY_GAME_ID";

		private UnityEvent onCompletedEvent = new UnityEvent();

	    public void Init()
	    {
	        // The second argument turns test mode off.
	        Advertisement.Initialize(unityGameID, false);
	    }

	    public bool ShowIntersitial()
	    {
	        if (Advertisement.IsReady("video"))
			{
				Advertisement.Show("video");
				return true;
			}
	        return false;
	    }
		
		public bool IsRewardedReady()
		{
			return Advertisement.IsReady("rewardedVideo");
		}

	    public bool ShowRewarded(UnityEvent onCompletedEvent)
		{
			this.onCompletedEvent = onCompletedEvent;
			if (Advertisement.IsReady("rewardedVideo"))
	        {
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
	            Advertisement.Show("rewardedVideo", options);
				return true;
	        }
	        return false;
	    }

	    /// <summary>
	    /// Skipped and failed results only log, so the caller's completion event runs only for
	    /// Finished.
	    /// </summary>
	    void HandleShowResult (ShowResult result) 
		{
	        switch (result) 
			{
	            case ShowResult.Finished:
	                if (onCompletedEvent != null)
					{
						onCompletedEvent.Invoke();
					}
	                break;
	            case ShowResult.Skipped:
	                Debug.Log ("The ad was skipped before reaching the end.");
	                break;
	            case ShowResult.Failed:
	                Debug.LogError ("The ad failed to be shown.");
	                break;
	        }
	    }

		public bool ShowBanner()
	    {
	        if (Advertisement.IsReady("banner"))
			{
				Advertisement.Show("banner");
				return true;
			}
	        return false;
	    }
	}
}
