/*
 * Static events carry ad requests between scripts. ShowAd is the generic request: while an
 * AdvertisingManager is enabled it answers by raising ShowAdmobInterstitial, whatever the type.
 * Each network event has its own raiser, and AdFailed reports a failure by type. Each raiser does
 * nothing when there are no subscribers, so a request made with no manager enabled is dropped.
 */
using System;

namespace Midelio
{
	public static class BFEventsAdvertising
	{
		public static event Action OnShowAdmobInterstitial;
		public static event Action OnShowChartboostInterstitial;
		public static event Action OnShowLeadboltInterstitial;
		public static event Action OnShowHeyzapInterstitial;
		public static event Action<AdvertisingManager.AdType> OnShowAd;
		public static event Action<AdvertisingManager.AdType> OnAdFailed;

		public static void ShowAdmobInterstitial()
		{
			if (OnShowAdmobInterstitial != null) OnShowAdmobInterstitial();
		}

		public static void ShowChartboostInterstitial()
		{
			if (OnShowChartboostInterstitial != null) OnShowChartboostInterstitial();
		}

		public static void ShowLeadboltInterstitial()
		{
			if (OnShowLeadboltInterstitial != null) OnShowLeadboltInterstitial();
		}

		public static void ShowHeyzapInterstitial()
		{
			if (OnShowHeyzapInterstitial != null) OnShowHeyzapInterstitial();
		}

		public static void ShowAd(AdvertisingManager.AdType type)
		{
			if (OnShowAd != null) OnShowAd(type);
		}

		public static void AdFailed(AdvertisingManager.AdType type)
		{
			if (OnAdFailed != null) OnAdFailed(type);
		}
	}
}
