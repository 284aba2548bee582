using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
	public enum SpeedType { MPH, KPH }

	/// <summary>
	/// The race car. Throttle pushes it along +z with the engine's torque over the body's mass, less in
	/// higher gears, and each of the five gears tops out at its share of m_Topspeed. Until the green light
	/// the car is held and throttle only revs the engine. It moves sideways to its target's lane.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class CarController : MonoBehaviour
	{
		public int carIndex;
		[HideInInspector]
		public bool isPlayer;
		[HideInInspector]
		public GameObject target;

		public SpeedType m_SpeedType;
		public float m_Topspeed = 100;
		public float m_FullTorqueOverAllWheels = 2000;

		public bool hasNitro;
		public float nitroTime;
		[HideInInspector]
		public bool usingNitro;

		[HideInInspector]
		public int gearNum = 1;
		/// <summary>
		/// Where the engine stands in the current gear's band: 0 at its bottom, 1 at its top, above 1 when it
		/// revs on at the top.
		/// </summary>
		[HideInInspector]
		public float fractionGear;
		/// <summary>
		/// A shift from here up to 1 is perfect.
		/// </summary>
		public float minPerfectGear = 0.85f;

		private Rigidbody body;
		private bool held = true;
		private bool toStartPosition;
		private bool finished;
		private float nitroUsed;

		const int Gears = 5;
		const float PushPerTorque = 4f;
		const float NitroPush = 1.5f;
		const float LaneSpeed = 5f;

		public float CurrentSpeed
		{
			get { return body.velocity.z * Unit; }
		}

		/// <summary>
		/// Metres per second to m_SpeedType's unit.
		/// </summary>
		float Unit
		{
			get { return m_SpeedType == SpeedType.MPH ? 2.23693629f : 3.6f; }
		}

		/// <summary>
		/// The width of each gear's band of speed, in metres per second.
		/// </summary>
		float Band
		{
			get { return m_Topspeed / Unit / Gears; }
		}

		void Awake()
		{
			body = GetComponent<Rigidbody>();
			// Traffic keeps this component disabled, and Awake runs all the same.
			CarEvents.OnGameStart += GameStart;
			CarEvents.OnGreenLight += GreenLight;
		}

		void OnDestroy()
		{
			CarEvents.OnGameStart -= GameStart;
			CarEvents.OnGreenLight -= GreenLight;
		}

		void GameStart()
		{
			// The racers are the cars whose controller StartRace enabled.
			toStartPosition = enabled;
		}

		void GreenLight()
		{
			held = false;
		}

		void Update()
		{
			// Raised from Update, so the rivals' AI, enabled with the race and subscribing in Start, hears it.
			if (toStartPosition)
			{
				toStartPosition = false;
				CarEvents.StartPosition(carIndex);
			}

			if (usingNitro)
			{
				nitroUsed += Time.deltaTime;
				if (nitroUsed >= nitroTime)
				{
					ReleaseNitro();
				}
			}

			if (!finished && transform.position.z >= GameController.Instance.endCameraPosition.position.z)
			{
				finished = true;
				CarEvents.RaceEnd(carIndex);
			}
		}

		/// <summary>
		/// accel above 0 is throttle, below 0 brakes to a stop. Steering, footbrake and handbrake are not
		/// used: the car changes lane by its target.
		/// </summary>
		public void Move(float steering, float accel, float footbrake, float handbrake)
		{
			if (held)
			{
				fractionGear = Mathf.Clamp01(fractionGear + (accel > 0 ? 1 : -1) * Time.deltaTime);
				return;
			}

			float bandTop = Band * gearNum;
			float push = m_FullTorqueOverAllWheels / body.mass * PushPerTorque * Time.deltaTime;
			Vector3 velocity = body.velocity;

			if (accel > 0)
			{
				velocity.z = Mathf.Min(velocity.z + accel * push * (usingNitro ? NitroPush : 1f) / gearNum, bandTop);
			}
			else if (accel < 0)
			{
				velocity.z = Mathf.Max(velocity.z + accel * push, 0);
			}

			// At the top of the band the engine revs on past 1 while the throttle is held.
			if (accel > 0 && velocity.z >= bandTop)
				fractionGear = Mathf.Max(fractionGear, 1f) + Time.deltaTime;
			else
				fractionGear = BandFraction(velocity.z);

			if (target != null)
			{
				velocity.x = Mathf.Clamp((target.transform.position.x - transform.position.x) * 3f, -LaneSpeed, LaneSpeed);
			}
			body.velocity = velocity;
		}

		/// <summary>
		/// No shifting while held at the line.
		/// </summary>
		public void GearUp()
		{
			if (held || gearNum >= Gears)
			{
				return;
			}
			if (isPlayer)
			{
				if (fractionGear > 1f)
					CarEvents.Gear("LATE", Color.red);
				else if (fractionGear >= minPerfectGear)
					CarEvents.Gear("PERFECT", Color.green);
				else
					CarEvents.Gear("EARLY", Color.yellow);
			}
			gearNum++;
			fractionGear = BandFraction(body.velocity.z);
		}

		/// <summary>
		/// Where speed (metres per second) stands in the current gear's band.
		/// </summary>
		float BandFraction(float speed)
		{
			return speed / Band - (gearNum - 1);
		}

		/// <summary>
		/// Only with nitro in the tank, from gear BFKCar.minNitroGear.
		/// </summary>
		public void Nitro()
		{
			if (!hasNitro || usingNitro || gearNum < BFKCar.minNitroGear || nitroUsed >= nitroTime)
			{
				return;
			}
			usingNitro = true;
			if (isPlayer)
			{
				CarEvents.Nitro();
			}
		}

		public void ReleaseNitro()
		{
			if (!usingNitro)
			{
				return;
			}
			usingNitro = false;
			if (isPlayer)
			{
				CarEvents.ReleaseNitro();
			}
		}
	}
}
