using UnityEngine;
using Midelio;

/// <summary>
/// The player's garage, kept across scenes, saved in PlayerPrefs when the game pauses or quits.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
	public GarageInfo info;
	/// <summary>
	/// The tilt past which the car changes lane.
	/// </summary>
	public float sensitivity;

	void Awake()
	{
		if (!KeepAcrossScenes())
		{
			return;
		}
		string saved = PlayerPrefs.GetString("garage", string.Empty);
		info = saved == string.Empty ? new GarageInfo() : JsonUtility.FromJson<GarageInfo>(saved);
		for (int i = 0; i < info.cars.Length; i++)
		{
			if (info.cars[i] == null)
			{
				// An upgrade bar is full at 10 points.
				info.cars[i] = new CarInfo(i) { maxMassPoints = 10, maxPowerEnginePoints = 10, maxTopSpeedPoints = 10, maxNitrogenePoints = 10 };
			}
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	void Save()
	{
		PlayerPrefs.SetString("garage", JsonUtility.ToJson(info));
	}
}
