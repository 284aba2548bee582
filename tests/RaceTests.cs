/*
 * Runs whole races through the Play, Phone and Engine helpers and checks the car setup, the start
 * sequence, the player controls, the rival and traffic AI, the HUD, the finish and the payouts.
 * Time moves only through Engine.RunSeconds and Engine.Frame. The checks rely on the light turning
 * green about 6.2 s after Start and on a stalled race being lost between 7.5 s and 10.5 s. Lanes
 * are 4.5 apart: racers start on 0 to 13.5, and traffic uses 13.5, 18 and 22.5.
 */
using System.Linq;
using Midelio;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class RaceTests
{
	[Fact]
	public void LoadRacePlacesTheCarsOnTheirLanesWithTheirStats()
	{
		Play.NewPlayer(1000, 20);
		GameController game = Play.Race("Pro1");
		CarController player = Play.Player(), rival = Play.Rival(1);
		// The first rival takes lane 0 and the player lane 4.5, and each further rival sits one
		// 4.5 step further out.
		Assert.Equal(new[] { 0f, 4.5f, 9f, 13.5f }, new[] { rival, player, Play.Rival(2), Play.Rival(3) }.Select(c => c.transform.position.x));
		Assert.Equal(1005f, player.GetComponent<Rigidbody>().mass);
		Assert.Equal(2210f, player.m_FullTorqueOverAllWheels);
		Assert.Equal(97.5f, player.m_Topspeed);
		Assert.Equal(1000f, rival.GetComponent<Rigidbody>().mass);
		Assert.Equal(100f, rival.m_Topspeed);
		Assert.True(rival.hasNitro);
		Assert.Equal(2.1f, rival.nitroTime, 3);
		Assert.Equal(0.8f, rival.GetComponent<CarSetup>().bodywork.material.color.r, 3);
		Assert.Equal(0.07f, rival.GetComponent<BigbootCarAI>().error, 3);
		Assert.Equal(3, rival.GetComponent<BigbootCarAI>().minNitroGear);
		Assert.Equal("4", game.totalCars.text);
		Assert.Equal("M/H", game.speedDescription.text);
		Assert.True(game.nitroBar.activeSelf);
	}

	[Fact]
	public void KilometresAnHourAndACarWithoutNitro()
	{
		Play.NewPlayer(20000);
		Assert.True(Phone.Tap("Buy1"));
		PlayerPrefs.SetInt("speedUnit", 1);
		GameController game = Play.Race("Amateur1");
		CarController player = Play.Player();
		Assert.Equal(SpeedType.KPH, player.m_SpeedType);
		// Top speed is kept in miles an hour. Dividing by 2.2369363 gives metres a second, and
		// multiplying by 3.6 gives kilometres an hour.
		Assert.Equal(97.5f * 3.6f / 2.2369363f, player.m_Topspeed, 3);
		Assert.Equal("KM/H", game.speedDescription.text);
		Assert.False(game.nitroBar.activeSelf);
		Assert.False(game.nitroButton.activeSelf);
		Play.ToGreen();
		Engine.RunSeconds(0.5f);
		Assert.Equal(player.GetComponent<Rigidbody>().velocity.z * 3.6f, player.CurrentSpeed, 3);
	}

	[Fact]
	public void StartTakesTheStakeAndTheLightGoesGreenAfterSixSeconds()
	{
		Play.NewPlayer(1000, 20);
		GameController game = Play.Race("Pro1");
		Phone.Tap("Start");
		Assert.True(game.GameUI.activeSelf);
		Assert.False(game.StartPanel.activeSelf);
		// Start takes a stake in Pro1: money falls from 1000 to 500 and honor from 20 to 10.
		Assert.Equal(500, Play.Wallet.money);
		Assert.Equal(10, Play.Wallet.honor);
		Assert.True(Play.Player().GetComponent<InputController>().enabled);
		Assert.True(Play.Rival(2).GetComponent<BigbootCarAI>().enabled);
		// Throttle is held before green, but position and race time must stay 0 until the light is
		// green.
		Phone.Press("SpeedUp", true);
		Engine.RunSeconds(1);
		Assert.True(game.trafficLight.activeSelf);
		Assert.False(game.light.activeSelf);
		// Counted from Start, the light shows red at 3 s, yellow at 5 s and green by 6.2 s.
		Engine.RunSeconds(2);
		Assert.Equal(game.redLight.position, game.light.transform.position);
		Engine.RunSeconds(2);
		Assert.Equal(game.yellowLight.position, game.light.transform.position);
		Assert.Equal(0f, game.timeRunning);
		Assert.Equal(0f, Play.Player().transform.position.z);
		Engine.RunSeconds(1.2f);
		Assert.Equal(game.greenLight.position, game.light.transform.position);
		Assert.True(game.timeRunning > 0);
		Assert.True(Play.Player().transform.position.z > 0);
	}

	[Fact]
	public void DriveByTouchThrottleGearNitroAndTilt()
	{
		Play.NewPlayer();
		GameController game = Play.Race("Amateur1");
		Play.ToGreen();
		CarController player = Play.Player();
		Engine.RunSeconds(0.5f);
		Assert.True(player.CurrentSpeed > 5);
		Assert.Equal(Mathf.RoundToInt(player.CurrentSpeed).ToString(), Play.Label("Speed"));
		// A shift made once the gear fraction passes 0.9 is rated PERFECT, and the HUD shows gear
		// 2.
		while (player.fractionGear < 0.9f)
			Engine.Frame();
		Phone.Tap("GearUp");
		Assert.Equal("PERFECT", game.gearLabel.text);
		Assert.Equal("2", Play.Label("Gear"));

		Phone.Press("NitroButton", true);
		Assert.True(player.usingNitro);
		Engine.RunSeconds(0.5f);
		float left = game.nitroVal;
		// Half a second of nitro leaves 0.5 to 0.7 of the tank. Letting go stops the drain, so the
		// value holds through the next half second.
		Assert.InRange(left, 0.5f, 0.7f);
		Phone.Press("NitroButton", false);
		Assert.False(player.usingNitro);
		Engine.RunSeconds(0.5f);
		Assert.Equal(left, game.nitroVal);

		// A tilt followed by level moves the target one lane, from 4.5 to 9. The car closes to
		// within half a unit of it over 1.5 s.
		Phone.Tilt(0.5f);
		Phone.Tilt(0);
		Engine.RunSeconds(1.5f);
		Assert.Equal(9f, player.target.transform.position.x);
		Assert.InRange(player.transform.position.x, 8.5f, 9f);
	}

	[Fact]
	public void ShiftRatingsNitroFromSecondGearToEmptyAndLaneBounds()
	{
		Play.NewPlayer();
		GameController game = Play.Race("Amateur1");
		Play.ToGreen();
		CarController player = Play.Player();
		Phone.Press("NitroButton", true);
		Assert.False(player.usingNitro);
		Phone.Press("NitroButton", false);
		Phone.Tap("GearUp");
		// A shift right after green is rated EARLY. Staying in second gear for 5 s makes the next
		// shift LATE.
		Assert.Equal("EARLY", game.gearLabel.text);
		Engine.RunSeconds(5);
		Phone.Tap("GearUp");
		Assert.Equal("LATE", game.gearLabel.text);

		Phone.Press("NitroButton", true);
		Engine.RunSeconds(2);
		Assert.False(player.usingNitro);
		Assert.InRange(game.nitroVal, -0.02f, 0.02f);

		// A held tilt keeps moving the target lane by lane. It stops at 0 on one side and 22.5 on
		// the other.
		Input.acceleration = new Vector3(-0.5f, 0, 0);
		Engine.RunSeconds(3);
		Assert.Equal(0f, player.target.transform.position.x);
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Engine.RunSeconds(8);
		Assert.Equal(22.5f, player.target.transform.position.x);
	}

	[Fact]
	public void RivalsShiftUseNitroAndSteerAroundACarAhead()
	{
		Play.NewPlayer();
		Assert.True(Phone.Tap("Challenge0Race"));
		CarController rival = Play.Rival(1);
		// The blocker sits 80 ahead on lane 0, in the first rival's path. The player tilts from
		// 4.5 to 9 so that lane 4.5 is free for the rival to move into.
		Play.Blocker(0, 80);
		Play.ToGreen();
		Phone.Tilt(0.5f);
		Phone.Tilt(0);
		bool nitro = false;
		// 60 * 12 frames is about twelve seconds at 60 frames a second. Nitro use is OR-ed in
		// every frame because it may last only briefly.
		for (int frame = 0; frame < 60 * 12; frame++)
		{
			Engine.Frame();
			nitro |= rival.usingNitro;
		}
		Assert.True(rival.gearNum >= 4);
		Assert.True(nitro);
		Assert.Equal(4.5f, rival.target.transform.position.x);
		Assert.InRange(rival.transform.position.x, 4f, 5f);
	}

	[Fact]
	public void ARivalOnAnXSegmentTakesTheSideLaneAcrossIt()
	{
		Play.NewPlayer();
		Assert.True(Phone.Tap("Challenge0Race"));
		CarAICollisionDetector rival = Play.Rival(1).GetComponent<CarAICollisionDetector>();
		Play.ToGreen();
		// The blocker is 8 ahead along x and the target axis is forced to X. The dodge must
		// therefore move the target about 4.5 along z instead of x.
		Play.Blocker(rival.detector.transform.position.x + 8, rival.detector.transform.position.z);
		rival.target.axis = CarTarget.Axis.X;
		Engine.Frame();
		Engine.Frame();
		Assert.InRange(Mathf.Abs(rival.target.transform.position.z - rival.detector.transform.position.z), 4.4f, 4.6f);
	}

	[Fact]
	public void TrafficOnTheOtherLanesDrivesFromTheStartAndBrakes()
	{
		Play.NewPlayer();
		Play.Race("Amateur1");
		CarController[] traffic = Play.Cars().Where(c => c.carIndex == -1).ToArray();
		Assert.NotEmpty(traffic);
		Assert.All(traffic, c => Assert.Contains(c.transform.position.x, new[] { 13.5f, 18f, 22.5f }));
		// Picks a traffic car with no other traffic car less than 60 ahead in its lane, so no car
		// in front holds it back.
		CarController free = traffic.First(c => !traffic.Any(o => o != c && o.transform.position.x == c.transform.position.x
			&& o.transform.position.z > c.transform.position.z && o.transform.position.z - c.transform.position.z < 60));
		float z = free.transform.position.z;
		Phone.Tap("Start");
		Phone.Press("SpeedUp", true);
		Engine.RunSeconds(5);
		// Traffic waits for green. The car is still in place at 5 s and more than 10 further on by
		// 9 s.
		Assert.Equal(z, free.transform.position.z);
		Engine.RunSeconds(4);
		Assert.True(free.transform.position.z > z + 10);
		// A blocker 40 ahead in the same lane must make the car brake to a speed of 3 or less
		// within 4 s.
		Play.Blocker(free.transform.position.x, free.transform.position.z + 40);
		Engine.RunSeconds(4);
		Assert.True(free.GetComponent<BigbootCarAI>().breaking);
		Assert.True(free.CurrentSpeed <= 3);
	}

	[Fact]
	public void HudPlaceNeedleTimeAndSlowMotionFinish()
	{
		Play.NewPlayer();
		GameController game = Play.Race("Amateur1");
		Play.ToGreen();
		Engine.RunSeconds(1.5f);
		CarController player = Play.Player(), rival = Play.Rival(1);
		Assert.Equal("1", Play.Label("Time"));
		Assert.Equal("2", Play.Label("Place"));
		// The needle angle is 33 minus 64 times the gear fraction, stopped at -31. A fraction of
		// 0.5 gives 1, and a fraction of 1 gives -31.
		Assert.Equal(Mathf.Max(33 - 64 * player.fractionGear, -31), game.speedcounter.localRotation.eulerAngles.z, 3);

		// With both cars near the finish and the rival 2 units ahead, the finish plays in slow
		// motion at timeScale 0.15 with the end camera. After it, timeScale goes back to 1 and the
		// race is lost.
		player.transform.position = new Vector3(4.5f, 0, Scenes.FinishZ - 15);
		rival.transform.position = new Vector3(0, 0, Scenes.FinishZ - 13);
		Engine.Frame();
		Assert.Equal(0.15f, Time.timeScale);
		Assert.Same(game.endCameraPosition, game.camera.target);
		for (int frame = 0; frame < 60 * 20 && Time.timeScale != 1; frame++)
			Engine.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(game.carCameraPosition, game.camera.target);
		Assert.Equal("RACE LOST", game.RaceEndedTittle.text);
	}

	[Fact]
	public void AmateurWinPaysTheRewardAndFreezesBehindThePanel()
	{
		Play.NewPlayer();
		GameController game = Play.Race("Amateur1");
		string log = Play.Log(() => Play.Drive(true));
		Assert.Equal("RACE WON", Play.Label("Result"));
		Assert.Equal("+300", Play.Label("MoneyWon"));
		Assert.Equal(300, Play.Wallet.money);
		Assert.Equal(1, PlayerPrefs.GetInt("amateurRace"));
		Assert.Equal(2, PlayerPrefs.GetInt("tutorialStage"));
		Assert.Equal((int)game.timeRunning + " S", Play.Label("RaceTime"));
		Assert.Equal("97 M/H", Play.Label("TopSpeed"));
		// Once the result is shown, the game is frozen at timeScale 0 with audio paused, and an
		// amateur win shows no interstitial.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.False(game.GameUI.activeSelf);
		Assert.DoesNotContain("Interstitial shown", log);
	}

	[Fact]
	public void ProWinPaysTheBetPerRivalAndTheStakeAndALossKeepsTheStake()
	{
		Play.NewPlayer(1000, 20);
		Play.Car(0).powerEnginePoints = Play.Car(0).topSpeedPoints = Play.Car(0).massPoints = 10;
		Play.Race("Pro1");
		Play.Drive(true);
		Assert.Equal("RACE WON", Play.Label("Result"));
		// A win returns the 500 stake and pays 500 for each of 3 rivals, so money goes 500 + 500 +
		// 1500 = 2500. Honor goes 10 + 10 + 30 = 50, and 3 bars are paid.
		Assert.Equal("+1500", Play.Label("MoneyWon"));
		Assert.Equal("+30", Play.Label("HonorWon"));
		Assert.Equal("+3", Play.Label("BarsWon"));
		Assert.Equal(2500, Play.Wallet.money);
		Assert.Equal(50, Play.Wallet.honor);
		Assert.Equal(3, Play.Wallet.bars);
		Assert.Equal(1, PlayerPrefs.GetInt("proRace"));
		Phone.Tap("WatchVideo");
		// The video doubles the money and bars won but not the honor: 1500 more money makes 4000,
		// and 3 more bars make 6.
		Assert.Equal("+3000", Play.Label("MoneyWon"));
		Assert.Equal(4000, Play.Wallet.money);
		Assert.Equal(6, Play.Wallet.bars);
		Assert.Equal(50, Play.Wallet.honor);

		Phone.Tap("Back");
		Play.Race("Pro1");
		string log = Play.Log(() => Play.Drive(false));
		Assert.Equal("RACE LOST", Play.Label("Result"));
		// A loss keeps the stake: 4000 - 500 = 3500 money and 50 - 10 = 40 honor. No video is
		// offered, and an interstitial is shown.
		Assert.Equal("-500", Play.Label("MoneyWon"));
		Assert.Equal("-10", Play.Label("HonorWon"));
		Assert.Equal("+0", Play.Label("BarsWon"));
		Assert.Equal(3500, Play.Wallet.money);
		Assert.Equal(40, Play.Wallet.honor);
		Assert.False(Play.Shown("WatchVideo"));
		Assert.Contains("Interstitial shown", log);
	}

	[Fact]
	public void ChallengeWinAndLossAndTraining()
	{
		Play.NewPlayer();
		Play.Car(0).powerEnginePoints = Play.Car(0).topSpeedPoints = Play.Car(0).massPoints = 10;
		Phone.Tap("Challenge0Race");
		Play.Drive(true);
		Assert.Equal("RACE WON", Play.Label("Result"));
		Assert.Equal("+5", Play.Label("BarsWon"));
		Assert.Equal(5, Play.Wallet.bars);
		Assert.Equal(1, PlayerPrefs.GetInt("challengeRace"));
		// A challenge win clears the saved StartedTime. A loss sets it and schedules a
		// notification for two hours later, when challenger 2 can be raced again.
		Assert.Equal("", PlayerPrefs.GetString("StartedTime"));

		Phone.Tap("Back");
		Phone.Tap("Challenge1Race");
		string log = Play.Log(() => Play.Drive(false));
		Assert.Equal("RACE LOST", Play.Label("Result"));
		Assert.Equal("+0", Play.Label("BarsWon"));
		Assert.Equal(5, Play.Wallet.bars);
		Assert.NotEqual("", PlayerPrefs.GetString("StartedTime"));
		Assert.Contains("Notification in 2 h: Drag Race: Challenger 2 is available again for a challenge!", log);

		Phone.Tap("Back");
		Play.Race("Training");
		Play.Drive(true);
		Assert.Equal(1, PlayerPrefs.GetInt("train"));
		Assert.False(Play.Shown("WatchVideo"));
		Assert.Equal(0, Play.Wallet.money);
	}

	[Fact]
	public void StallingAfterGreenOrQuittingLosesTheRace()
	{
		Play.NewPlayer();
		Play.Race("Amateur1");
		Phone.Tap("Start");
		// With no throttle after green at about 6.2 s, the race is not yet lost at 7.5 s but is
		// lost by 10.5 s.
		Engine.RunSeconds(7.5f);
		Assert.False(Play.Shown("Result"));
		Engine.RunSeconds(3);
		Assert.Equal("RACE LOST", Play.Label("Result"));

		Play.NewPlayer();
		Phone.Tap("Challenge0Race");
		Play.ToGreen();
		Engine.Quit();
		Assert.NotEqual("", PlayerPrefs.GetString("StartedTime"));
	}

	[Fact]
	public void VideoDoublesAWinAndAVideoClosedEarlyOffersItAgain()
	{
		Play.NewPlayer();
		Play.Race("Amateur1");
		Play.Drive(true);
		// The first video closes without a reward, so the offer stays and money stays at 300. The
		// second video doubles the 300 win to 600.
		Supersonic.closeNextWithoutReward = true;
		Phone.Tap("WatchVideo");
		Assert.True(Play.Shown("WatchVideo"));
		Assert.Equal(300, Play.Wallet.money);
		Phone.Tap("WatchVideo");
		Assert.False(Play.Shown("WatchVideo"));
		Assert.True(Play.Shown("ExtraRewards"));
		Assert.Equal("+600", Play.Label("MoneyWon"));
		Assert.Equal(600, Play.Wallet.money);
	}

	[Fact]
	public void BackOrMenuLeavesTheRace()
	{
		foreach (string button in new[] { "Back", "Menu" })
		{
			Play.NewPlayer();
			Play.Race("Amateur1");
			Phone.Tap("Start");
			// After 11 s with no throttle the race has already been lost by stalling, so the
			// button is tapped from the result screen.
			Engine.RunSeconds(11);
			Assert.True(Phone.Tap(button));
			Assert.True(Play.Shown("Garage"));
			Assert.False(Play.Shown("GameController"));
		}
	}

	[Fact]
	public void TheAudioListenerFollowsTheSoundSetting()
	{
		Play.NewPlayer();
		Assert.True(Play.Race("Amateur1").listener.enabled);
		Play.NewPlayer();
		PlayerPrefs.SetInt(BFKPreferences.PREF_SOUND_ON.ToString(), 0);
		Assert.False(Play.Race("Amateur1").listener.enabled);
	}
}
