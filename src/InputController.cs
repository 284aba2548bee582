/*
 * Turns touch and tilt input into commands for the car it sits on. Touch handlers are attached
 * only while the component is enabled, and GameController enables it only on the player car; the
 * CarEvents handlers stay attached for the object's lifetime. canAccelerate opens when this car's
 * index reaches its start position, canDrive opens at the green light, and both close when this
 * car finishes. Tilt moves the car's target one 4.5 unit lane left or right inside
 * GameController's lane bounds.
 */
using UnityEngine;
using System.Collections;
using Midelio;
using UnityStandardAssets.Vehicles.Car;
using System.Collections.Generic;

[RequireComponent(typeof(CarController))]
public class InputController : MonoBehaviour
{
	private CarController m_Car;
	private bool steering;
	private CarTarget target;
	private bool canDrive, canAccelerate;
	/// <summary>
	/// Throttle value: 1 while speed-up is held and 0 otherwise, applied on every physics step.
	/// </summary>
	private float v;

	[HideInInspector]
	public float sensitivity;

	/// <summary>
	/// The target's x before the last lane change, used to allow reversing a change that is still
	/// in progress.
	/// </summary>
	private float lastX;

	// Use this for initialization
	void Awake()
	{
		m_Car = GetComponent<CarController>();
		//gets target if it has one
		if (m_Car.target != null)
		{
			target = m_Car.target.GetComponent<CarTarget>();
		}

		CarEvents.OnStartPosition += StartPosition;
		CarEvents.OnGreenLight += GreenLight;
		CarEvents.OnRaceEnd += Stop;
	}

	void OnEnable()
	{
		BFEventsTouchInput.OnPress += InputTouch;
		BFEventsTouchInput.OnRelease += ReleaseTouch;
		BFEventsTouchInput.OnTilt += Tilt;

	}

	void OnDisable()
	{
		BFEventsTouchInput.OnPress -= InputTouch;
		BFEventsTouchInput.OnRelease -= ReleaseTouch;
		BFEventsTouchInput.OnTilt -= Tilt;
	}

	void OnDestroy()
	{
		CarEvents.OnStartPosition -= StartPosition;
		CarEvents.OnGreenLight -= GreenLight;
		CarEvents.OnRaceEnd -= Stop;
	}

	void InputTouch(TouchInput touch)
	{
		switch (touch.Key)
		{
			case BFKInputKey.SPEED_UP :
				// Before this car's start position the press is ignored, so v stays 0.
				if(canAccelerate)
                {
					v = 1;
                }

				break;
			case BFKInputKey.GEAR :
				if(canDrive)
				    m_Car.GearUp();
				break;
			case BFKInputKey.NITRO:
				if(canDrive)
					m_Car.Nitro();
				break;
		}
		
	}

	void ReleaseTouch(TouchInput touch)
	{
		switch (touch.Key)
		{
			case BFKInputKey.SPEED_UP :
				v = 0;
				break;
			case BFKInputKey.NITRO:
				m_Car.ReleaseNitro();
				break;
		}
	}

	void Tilt(TiltInput tilt)
	{
		// Only the player car steers by tilt, and only after the green light; tilt within the
		// sensitivity range does nothing.
		if(canDrive && m_Car.isPlayer)
        {
			if (tilt.Direction.x < -sensitivity)
			{
				StartCoroutine(ResetSteering(-1));
			}
			else if (tilt.Direction.x > sensitivity)
			{
				StartCoroutine(ResetSteering(1));
			}
		}
			

	}

	void StartPosition(int car)
	{
		if(car == m_Car.carIndex)
			canAccelerate = true;
	}

	void GreenLight()
	{
		canDrive = true;
	}

	void Stop(int car)
	{
		if(car == m_Car.carIndex)
        {
			canAccelerate = false;
			canDrive = false;
		}
		
	}

	void FixedUpdate()
	{
		if (canAccelerate)
		{
			// pass the input to the car!
			m_Car.Move(0f, v, v, 0f);
		}
		
	}

	IEnumerator ResetSteering(float turn)
	{
		if (target == null)
		{
			target = m_Car.target.GetComponent<CarTarget>();
		}

		// A change is accepted when the car is within 1 unit of its target x, meaning the last
		// change has finished, or when the new x is within 0.5 of lastX, which reverses a change
		// in progress.
		if (Mathf.Abs(transform.position.x - m_Car.target.transform.position.x) < 1f
			|| Mathf.Abs(target.transform.position.x + turn * 4.5f - lastX)<0.5f)
		{
			// Example: XMinLane 0 and otherLanes 3 give lanes from 0 to 13.5. From 13.5, a right
			// tilt asks for 18, which is outside the 1 unit margin, so nothing moves.
			if (InBounds(target.transform.position.x + turn * 4.5f, GameController.Instance.XMinLane, GameController.Instance.XMinLane + (GameController.Instance.otherLanes * 4.5f)))
			{
				lastX = target.transform.position.x;
				target.UpdateValue(target.transform.position.x + turn * 4.5f);
				while (Mathf.Abs(transform.position.x - m_Car.target.transform.position.x) >= 1f)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// True when x lies strictly between min - 1 and max + 1.
	/// </summary>
	bool InBounds(float x, float min, float max)
	{
		if (x - min > -1 && x - max < 1)
		{
			return true;
		}
		else
			return false;
	}
}
