using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
	/// <summary>
	/// What AdsController asks of each ad network. The Show methods return whether an ad started.
	/// </summary>
	public interface IAdNetwork
	{
		void Init();
		bool ShowIntersitial();
		bool IsRewardedReady();
		bool ShowRewarded(UnityEvent onCompletedEvent);
		bool ShowBanner();
	}
}
