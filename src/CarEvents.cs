/*
 * Static events let race scripts hear each other without holding references, so subscribers such
 * as CarController unsubscribe in OnDestroy to keep destroyed cars off the lists. Each raiser does
 * nothing when there are no listeners. In CarController, StartPosition and RaceEnd carry the car's
 * carIndex. Only the player's car raises Nitro, ReleaseNitro and Gear, the last with LATE, PERFECT
 * or EARLY.
 */
using System;
using UnityEngine;

/// <summary>
/// The race's events, each raised by the method of the same name without "On".
/// </summary>
public static class CarEvents
{
	public static event Action OnGameStart;
	public static event Action<int> OnStartPosition;
	public static event Action OnGreenLight;
	public static event Action<int> OnRaceEnd;
	public static event Action OnNitro;
	public static event Action OnReleaseNitro;
	public static event Action<string, Color> OnGear;

	public static void GameStart()
	{
		if (OnGameStart != null) OnGameStart();
	}

	public static void StartPosition(int carIndex)
	{
		if (OnStartPosition != null) OnStartPosition(carIndex);
	}

	public static void GreenLight()
	{
		if (OnGreenLight != null) OnGreenLight();
	}

	public static void RaceEnd(int carIndex)
	{
		if (OnRaceEnd != null) OnRaceEnd(carIndex);
	}

	public static void Nitro()
	{
		if (OnNitro != null) OnNitro();
	}

	public static void ReleaseNitro()
	{
		if (OnReleaseNitro != null) OnReleaseNitro();
	}

	public static void Gear(string text, Color color)
	{
		if (OnGear != null) OnGear(text, color);
	}
}
