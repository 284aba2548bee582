using UnityEngine;

/// <summary>
/// On the race HUD's speed-up, gear and nitro buttons: turns NGUI's OnPress into a press or release of
/// the button's key. The one that sendsTilt also sends the device tilt every frame.
/// </summary>
public class TouchInputButton : MonoBehaviour
{
	public BFKInputKey key;
	public bool sendsTilt;

	void OnPress(bool isPressed)
	{
		TouchInput touch = new TouchInput { Key = key };
		if (isPressed)
			BFEventsTouchInput.Press(touch);
		else
			BFEventsTouchInput.Release(touch);
	}

	void Update()
	{
		if (sendsTilt)
		{
			BFEventsTouchInput.Tilt(new TiltInput { Direction = Input.acceleration });
		}
	}
}
