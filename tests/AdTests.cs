/*
 * Tests the interstitial ad flow by reading the text that Play.Log captures, and counts failures
 * through the static OnAdFailed event.
 */
using System;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using Midelio;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// Counts every match rather than using Contains, so two shows in one action are told apart
	/// from one.
	/// </summary>
	static int Shows(string log) { return Regex.Matches(log, "Interstitial shown").Count; }

	[Fact]
	public void TheAdmobInterstitialLoadsAtStartShowsOnRequestAndLoadsAgain()
	{
		Assert.Contains("AdmobIntersitial :: Loaded", Play.Log(() => Phone.Start()));
		// Two taps give two shows, so a new interstitial must be loaded after each one is shown.
		Assert.Equal(2, Shows(Play.Log(() => { Phone.Tap("MoreGames"); Phone.Tap("MoreGames"); })));
	}

	[Fact]
	public void AFailedLoadAndARequestWithNoneLoadedReportAdFailed()
	{
		int failed = 0;
		Action<AdvertisingManager.AdType> count = type => failed++;
		BFEventsAdvertising.OnAdFailed += count;
		try
		{
			Engine.Reset();
			InterstitialAd.failNextLoad = true;
			Phone.Start(false);
			Assert.Equal(1, failed);
			Assert.Equal(0, Shows(Play.Log(() => Phone.Tap("MoreGames"))));
			Assert.Equal(2, failed);
		}
		finally
		{
			// The event is static, so it is unsubscribed in finally to stop the counter firing in
			// later tests.
			BFEventsAdvertising.OnAdFailed -= count;
		}
	}

	[Fact]
	public void TriggersShowThroughTheChosenNetwork()
	{
		Phone.Start();
		GameObject holder = new GameObject("Trigger");
		// The holder is made inactive before the component is added, so each SetActive call below
		// fires a real enable or disable.
		holder.SetActive(false);
		ShowInterstitial trigger = holder.AddComponent<ShowInterstitial>();
		trigger.NetworkToUse = AdvertisingManager.AdNetwork.ADMOB;
		trigger.ShowOnEnable = trigger.ShowOnDisable = true;
		Assert.Equal(1, Shows(Play.Log(() => holder.SetActive(true))));
		Assert.Equal(1, Shows(Play.Log(() => holder.SetActive(false))));
		trigger.NetworkToUse = AdvertisingManager.AdNetwork.CHARTBOOST;
		Assert.Equal(0, Shows(Play.Log(() => holder.SetActive(true))));
	}
}
