/*
 * Requests an interstitial ad at moments chosen by inspector flags: on enable, on start, on
 * disable or on click. ShowAd routes the request on NetworkToUse to one of the advertising events,
 * and whichever component handles that event shows the ad. The onModule handlers only write log
 * messages.
 */
using UnityEngine;

namespace Midelio
{
	public class ShowInterstitial : MonoBehaviour
	{
		public AdvertisingManager.AdNetwork NetworkToUse = AdvertisingManager.AdNetwork.NONE;

		public bool ShowOnEnable;
		public bool ShowOnStart;
		public bool ShowOnDisable;

		public bool ShowOnClick;
		
		private void OnEnable()
		{
			if(ShowOnEnable)
			{	
				ShowAd();
			}
		}

		private void onModuleLoaded(string placement)
		{
			Debug.Log("Ad successfully loaded");
		}
		
		private void onModuleClosed(string placement)
		{
			Debug.Log("Ad closed by user");
		}
		
		private void onModuleFailed(string placement, string error, bool cached)
		{
			// The cached flag decides whether the failure is logged as a caching or a loading
			// failure.
			if(cached)
			{
				Debug.Log("Ad failed to cache");
			}
			else
			{
				Debug.Log("Ad failed to load");
			}
		}
		
		private void onModuleCached(string placement)
		{
			Debug.Log("Ad successfully cached");
		}

		// Use this for initialization
		void Start ()
		{
			if(ShowOnStart)
			{	
				ShowAd();
			}
		}

		private void OnDisable()
		{
			if(ShowOnDisable)
			{	
				ShowAd();
			}
		}

		private void OnClick()
		{
			if(ShowOnClick)
			{
				ShowAd();
			}
		}

		public void ShowAd()
		{
			// NONE is the default, so an unset component raises the generic event and leaves the
			// network choice to its handler; a value matching no branch shows nothing.
			if(NetworkToUse == AdvertisingManager.AdNetwork.NONE)
			{
				BFEventsAdvertising.ShowAd(AdvertisingManager.AdType.INTERSTITIAL);
			}
			else if(NetworkToUse == AdvertisingManager.AdNetwork.ADMOB)
			{
				BFEventsAdvertising.ShowAdmobInterstitial();
			}
			else if(NetworkToUse == AdvertisingManager.AdNetwork.CHARTBOOST)
			{
				BFEventsAdvertising.ShowChartboostInterstitial();
			}
			else if(NetworkToUse == AdvertisingManager.AdNetwork.LEADBOLT)
			{
				BFEventsAdvertising.ShowLeadboltInterstitial();
			}
			else if(NetworkToUse == AdvertisingManager.AdNetwork.HEYZAP)
			{
				BFEventsAdvertising.ShowHeyzapInterstitial();
			}
		}
	}
}
