using UnityEngine;
using UnityEngine.Events;
using LormeTix.Services;

namespace LormeTix.Bridge
{
	/// <summary>
	/// The game's one door to its services: ads through the AdsController beside it, purchases through
	/// the store's billing, and the store, Facebook and Instagram pages.
	/// </summary>
	public class BridgeController : MonoBehaviour
	{
		public static BridgeController instance;

		private string storeURL = "market://details?id=com.lormetix.knifefruit";
		private string facebookURL = "https://www.facebook.com/studio.example";
		private string instagramURL = "https://www.instagram.com/studio.example";

		private AdsController adsController;

		void Awake()
		{
			instance = this;
			adsController = GetComponent<AdsController>();
		}

		public void ShowBannerAd()
		{
			adsController.ShowBanner();
		}

		public void ShowIntersitialAd()
		{
			adsController.ShowIntersitial();
		}

		/// <summary>
		/// True when an ad started; onCompletedEvent is invoked on the reward.
		/// </summary>
		public bool ShowRewardedAd(UnityEvent onCompletedEvent)
		{
			return adsController.ShowRewarded(onCompletedEvent);
		}

		/// <summary>
		/// onPurchasedEvent is invoked with the product id only when the store answers paid.
		/// </summary>
		public void PurchaseProduct(string productId, UnityStringEvent onPurchasedEvent)
		{
			if (Billing.Purchase(productId))
			{
				onPurchasedEvent.Invoke(productId);
			}
		}

		public void RateGame(UnityEvent onRatedEvent)
		{
			Application.OpenURL(storeURL);
			onRatedEvent.Invoke();
		}

		public void ShowFacebook(UnityEvent onOpenedEvent)
		{
			Application.OpenURL(facebookURL);
			onOpenedEvent.Invoke();
		}

		public void ShowInstagram(UnityEvent onOpenedEvent)
		{
			Application.OpenURL(instagramURL);
			onOpenedEvent.Invoke();
		}
	}
}
