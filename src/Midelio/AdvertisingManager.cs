namespace Midelio
{
	/// <summary>
	/// Serves the generic ad request (BFEventsAdvertising.OnShowAd) with the Admob interstitial, the one
	/// network the game has. Kept across scenes.
	/// </summary>
	public class AdvertisingManager : Singleton<AdvertisingManager>
	{
		public enum AdType { INTERSTITIAL }

		public enum AdNetwork { NONE, ADMOB, CHARTBOOST, LEADBOLT, HEYZAP }

		public bool DebugEnabled;
		public bool UseAdmobTestAds;

		void Awake()
		{
			KeepAcrossScenes();
		}

		void OnEnable()
		{
			BFEventsAdvertising.OnShowAd += ShowAd;
		}

		void OnDisable()
		{
			BFEventsAdvertising.OnShowAd -= ShowAd;
		}

		void ShowAd(AdType type)
		{
			BFEventsAdvertising.ShowAdmobInterstitial();
		}
	}
}
