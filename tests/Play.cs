using System;
using System.IO;
using System.Linq;
using Midelio;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes as a player does.</summary>
static class Play
{
	/// <summary>A new player holding money and honor, with the free car bought, in the menu.</summary>
	public static void NewPlayer(int money = 0, int honor = 0)
	{
		Engine.Reset();
		PlayerPrefs.SetInt("money", money);
		PlayerPrefs.SetInt("honor", honor);
		Phone.Start(false);
		Assert.True(Phone.Tap("Buy0"));
	}

	/// <summary>Opens the race panel and taps the race's button.</summary>
	public static GameController Race(string button)
	{
		Assert.True(Phone.Tap("Races"));
		Assert.True(Phone.Tap(button));
		return Singleton<GameController>.Instance;
	}

	public static CarController Player() { return Cars().First(c => c.isPlayer); }
	public static CarController Rival(int index) { return Cars().First(c => c.carIndex == index && !c.isPlayer); }
	public static CarController[] Cars() { return UnityEngine.Object.FindObjectsOfType<CarController>(); }

	/// <summary>Taps Start and holds the throttle until just after the green light.</summary>
	public static void ToGreen()
	{
		Phone.Tap("Start");
		Phone.Press("SpeedUp", true);
		Engine.RunSeconds(6.1f);
	}

	/// <summary>
	/// Taps Start, holds the throttle and plays on to the result; when drive well, shifts near the perfect
	/// point and holds nitro from third gear.
	/// </summary>
	public static void Drive(bool well)
	{
		Phone.Tap("Start");
		Phone.Press("SpeedUp", true);
		for (int frame = 0; frame < 3600 && GameObject.Find("RaceEndedPanel") == null; frame++)
		{
			if (well && Player().gearNum == 3 && !Player().usingNitro)
				Phone.Press("NitroButton", true);
			if (well && Player().CurrentSpeed > 1 && Player().fractionGear >= 0.9f && Player().gearNum < 5)
				Phone.Tap("GearUp");
			else
				Engine.Frame();
		}
	}

	public static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	public static bool Shown(string name) { return GameObject.Find(name) != null; }
	public static bool Live(string button) { return GameObject.Find(button).GetComponent<Collider>().enabled; }
	public static Inventory Wallet { get { return Singleton<Inventory>.Instance; } }
	public static CarInfo Car(int index) { return Singleton<PlayerController>.Instance.info.cars[index]; }

	/// <summary>What the game logged while action ran.</summary>
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>A stalled car in the way, at x on the track.</summary>
	public static GameObject Blocker(float x, float z)
	{
		GameObject blocker = new GameObject("Blocker");
		BoxCollider box = blocker.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(2, 1.5f, 4.5f);
		blocker.transform.position = new Vector3(x, 0, z);
		return blocker;
	}
}
