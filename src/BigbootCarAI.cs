/*
 * Drives a car automatically from race events, subscribing in Start and unsubscribing in
 * OnDestroy. The start-position event for its index enables throttle, the green light enables
 * shifting and nitro, and its race end stops both. Each frame it applies throttle or braking, and
 * shifts up once the gear fraction plus a random error passes the perfect point.
 */
using UnityEngine;

public class BigbootCarAI : MonoBehaviour
{
	public float error;
	private float currentError;

	private UnityStandardAssets.Vehicles.Car.CarController car;
	private bool canDrive;
	private bool canAccelerate;

	public int minNitroGear;
	private int nitroGear;

	[HideInInspector]
	public bool breaking;
	
	void Start()
	{
		car = GetComponent<UnityStandardAssets.Vehicles.Car.CarController>();
		CarEvents.OnStartPosition += StartPosition;
		CarEvents.OnGreenLight += GreenLight;
		CarEvents.OnRaceEnd += Stop;

		if(error > 0)
		{
			// Rolls an offset in hundredths; error 0.11 gives roughly -0.11 to 0.11, such as
			// -0.07.
			currentError = NGUITools.RandomRange((int)(-error*100), (int)(error*100)) / 100f;
		}
	}

	void OnDestroy()
	{
		CarEvents.OnStartPosition -= StartPosition;
		CarEvents.OnGreenLight -= GreenLight;
		CarEvents.OnRaceEnd -= Stop;
	}

	public void Extra()
	{
		canAccelerate = true;
		canDrive = true;
	}

	void StartPosition(int index)
	{
		// Every car rerolls its nitro gear on each start-position event, whatever the index.
		nitroGear = NGUITools.RandomRange(minNitroGear, 5);
		if(car.carIndex == index)
		{
			canAccelerate = true;
		}
	}

	void GreenLight()
	{
		canDrive = true;
	}
	
	void Stop(int index)
	{
		if(car.carIndex == index)
		{
			canDrive = false;
			canAccelerate = false;
		}
	}

	public void Break()
	{
		breaking = true;
	}

	// Update is called once per frame
	void Update ()
	{
		float v = 0;
		if(canAccelerate)
		{
			v = 1;
			if(breaking)
			{
				if(car.CurrentSpeed > 3)
				{
					// Braking reverses throttle above speed 3, then releases to coast.
					v = -1;
				}
				else
				{
					v = 0;	
				}
				
			}
			car.Move(0, v, 0, 0);
		}

		if(canDrive)
		{
			// A positive offset shifts early and a negative one late; it is rerolled after each
			// shift.
			if(car.fractionGear + currentError > car.minPerfectGear)
			{
				car.GearUp();
				if(error > 0)
				{
					currentError = NGUITools.RandomRange((int)(-error*100), (int)(error*100)) / 100f;
				}
			}

			if(car.hasNitro && !car.usingNitro && car.gearNum == nitroGear)
			{
				car.Nitro();
			}
		}
	}


}
