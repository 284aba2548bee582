// Stand-ins for the ad, analytics and notification SDKs (Google Mobile Ads, Supersonic rewarded video,
// GameAnalytics, the push-notification plug-in), which cannot be had here. No network is reached:
// each does its part plainly and logs it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	/// <summary>
	/// The SDK's interstitial: an empty ad unit id fails to load, and so does the next load once a test sets
	/// failNextLoad (the network had no ad). A shown ad is closed by the player.
	/// </summary>
	public class InterstitialAd
	{
		public static bool failNextLoad;
		readonly string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			loaded = !string.IsNullOrEmpty(adUnitId) && !failNextLoad;
			failNextLoad = false;
			if (!loaded && AdFailedToLoad != null)
				AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no ad to show" });
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			Debug.Log("Interstitial shown: " + adUnitId);
			loaded = false;
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
	}
}

public class SupersonicPlacement { }

public static class SupersonicEvents
{
	public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static Action onRewardedVideoAdClosedEvent;
}

/// <summary>A rewarded video is watched to the end, unless closeNextWithoutReward is set for the next one.</summary>
public class Supersonic
{
	public static readonly Supersonic Agent = new Supersonic();
	public static bool closeNextWithoutReward;

	public void showRewardedVideo()
	{
		Debug.Log("Rewarded video shown");
		if (!closeNextWithoutReward && SupersonicEvents.onRewardedVideoAdRewardedEvent != null)
			SupersonicEvents.onRewardedVideoAdRewardedEvent(new SupersonicPlacement());
		closeNextWithoutReward = false;
		if (SupersonicEvents.onRewardedVideoAdClosedEvent != null) SupersonicEvents.onRewardedVideoAdClosedEvent();
	}
}

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName) { Debug.Log("Analytics design event: " + eventName); }
	}
}

public static class SendPushRequest
{
	public static void SendPush(string title, string message, int hours)
	{
		Debug.Log(string.Format("Notification in {0} h: {1}: {2}", hours, title, message));
	}
}
