/*
 * Clicking records an analytics design event named after the config type, copies the player's
 * sensitivity and current car into the config, then loads the config's scene with it.
 */
using UnityEngine;
using Midelio;
using GameAnalyticsSDK;

public class ChallengeButton : MonoBehaviour {

	public ChallengeDTO Config;
	[HideInInspector]
	public int LevelNumber
	{
		get
		{ return Config.LevelNumber; }
	}
	void OnMouseDown () {
		OnClick ();
	}
	public virtual void OnClick()
	{
		GameAnalytics.NewDesignEvent(Config.type.ToString() );
		Config.sensitivity=Singleton<PlayerController>.Instance.sensitivity;
		Config.player=Singleton<PlayerController>.Instance.info.cars[Singleton<PlayerController>.Instance.info.currentCar];
		Singleton<GeneralEventSystem>.Instance.LoadLevelWithConfig(Config.sceneName, Config);
	}
	
}
