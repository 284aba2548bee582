using UnityEngine;
using GoogleMobileAds.Api;

namespace Midelio
{
	public class AdmobIntersitial : MonoBehaviour
	{
		private InterstitialAd interstitial;

		private string adUnitId;

		private AdvertisingManager _advertisingManager;

		private void OnEnable ()
		{
			BFEventsAdvertising.OnShowAdmobInterstitial += ShowAd;
		}

		private void OnDisable()
		{
			BFEventsAdvertising.OnShowAdmobInterstitial -= ShowAd;
		}

		// Use this for initialization
		void Start ()
		{
			_advertisingManager = Singleton<AdvertisingManager>.Instance;

				#if UNITY_ANDROID
					adUnitId = AdvertisingIds.AdmobInterstitialId_Android;
			#elif UNITY_IPHONE
					adUnitId = AdvertisingIds.AdmobInterstitialId_Ios;
			#elif UNITY_WP8 && !UNITY_EDITOR
					adUnitId = AdvertisingIds.AdmobInterstitialId_Wp8;
			#endif

			CreateAd();
		}

		void CreateAd()
		{
			interstitial = new InterstitialAd(adUnitId);

			// Called when the ad is closed.
			interstitial.AdClosed  += this.HandleAdClosed;
			// Called when an ad request failed to load.
			interstitial.AdFailedToLoad += this.HandleAdFailedToLoad;

			interstitial.LoadAd(CreateRequest());

			if(_advertisingManager.DebugEnabled)
			{
				Debug.Log ("AdmobIntersitial :: Loaded");
			}
		}

		void WP8AdClosed()
		{
			HandleAdClosed(null, null);
		}
		
		void WP8AdFailedToLoad(string error)
		{
			AdFailedToLoadEventArgs e = new AdFailedToLoadEventArgs();
			e.Message = error;

			HandleAdFailedToLoad(null, e);
		}

		AdRequest CreateRequest()
		{
			AdRequest request;

			if(Singleton<AdvertisingManager>.Instance.UseAdmobTestAds)
			{
				request = new AdRequest.Builder().AddTestDevice(string.Empty).Build();
			}
			else
			{
				request = new AdRequest.Builder().Build();
			}

			return request;
		}

		 void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
		{
			if(_advertisingManager.DebugEnabled)
			{
				Debug.Log (string.Format("AdmobIntersitial :: Ad Failed to load ({0})", e.Message));
			}

			BFEventsAdvertising.AdFailed(AdvertisingManager.AdType.INTERSTITIAL);
		}

		void HandleAdClosed(object sender, System.EventArgs args)
		{
			if(_advertisingManager.DebugEnabled)
			{
				Debug.Log ("AdmobIntersitial :: Ad closed");
			}

			interstitial.LoadAd(CreateRequest());
		}

		private void ShowAd()
		{
			if(_advertisingManager.DebugEnabled)
			{
				Debug.Log ("AdmobIntersitial :: Show Ad");
			}
			if(interstitial.IsLoaded())
			{
				interstitial.Show();
			}
			else
			{
				BFEventsAdvertising.AdFailed(AdvertisingManager.AdType.INTERSTITIAL);

				if(_advertisingManager.DebugEnabled)
				{
					Debug.Log ("AdmobIntersitial :: Showing Ad, but no Intersitial loaded");
				}
			}
		}
	}
}
