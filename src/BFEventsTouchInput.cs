using System;
using UnityEngine;

public enum BFKInputKey { SPEED_UP, GEAR, NITRO }

public class TouchInput
{
	public BFKInputKey Key;
}

public class TiltInput
{
	public Vector3 Direction;
}

/// <summary>
/// The player's touches and the device tilt, each raised by the method of the same name without "On".
/// </summary>
public static class BFEventsTouchInput
{
	public static event Action<TouchInput> OnPress;
	public static event Action<TouchInput> OnRelease;
	public static event Action<TiltInput> OnTilt;

	public static void Press(TouchInput touch)
	{
		if (OnPress != null) OnPress(touch);
	}

	public static void Release(TouchInput touch)
	{
		if (OnRelease != null) OnRelease(touch);
	}

	public static void Tilt(TiltInput tilt)
	{
		if (OnTilt != null) OnTilt(tilt);
	}
}
