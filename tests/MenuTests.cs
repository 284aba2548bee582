/*
 * Drives the garage and menu screens through the Play, Phone and Engine helpers and checks the
 * results in labels, progress bars, sprite alpha and PlayerPrefs. Each test sets up its own player
 * or engine state first, so the tests do not depend on the order they run in. Costs are checked by
 * the money a tap leaves in the wallet.
 */
using System;
using Midelio;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void GarageShowsEachCarOwnedOrForSaleWithBarsPricesAndLiveButtons()
	{
		Play.NewPlayer(300);
		Assert.True(Play.Shown("Owned0"));
		Assert.True(Play.Shown("Picker0"));
		Assert.False(Play.Shown("ForSale0"));
		Assert.False(Play.Shown("Owned1"));
		Assert.Equal("20000", Play.Label("Price1"));
		Assert.Equal("220", Play.Label("PowerPrice0"));
		Assert.Equal("350", Play.Label("TopSpeedPrice1"));
		// A power bar of 0.1 is the single starting point, which one upgrade later raises to 2.
		// The scale is ten points, and at 10 the button goes dead.
		Assert.Equal(0.1f, GameObject.Find("PowerPoints0").GetComponent<UIProgressBar>().value);
		Assert.Equal(1f, GameObject.Find("PowerMax0").GetComponent<UIProgressBar>().value);
		Assert.True(Play.Live("Power0"));
		Assert.False(Play.Live("TopSpeed0"));
		Assert.Equal(0.5f, GameObject.Find("TopSpeed0").GetComponent<UI2DSprite>().alpha);
		Transform model = GameObject.Find("Car0").transform;
		float turned = model.localRotation.eulerAngles.y;
		Engine.RunSeconds(1);
		// One second of frames turns the showroom model by 15 degrees. The two-decimal precision
		// allows for frame timing.
		Assert.Equal(turned + 15, model.localRotation.eulerAngles.y, 2);
	}

	[Fact]
	public void BuyingACarTakesItsPriceAndMakesItTheCurrentCar()
	{
		Play.NewPlayer(20000);
		Assert.True(Play.Car(0).owned);
		Assert.Equal(0, Singleton<PlayerController>.Instance.info.currentCar);
		// With 20000 money, car 2 stays for sale and car 1 is bought at its 20000 price, which
		// leaves exactly 0.
		Phone.Tap("Buy2");
		Assert.False(Play.Car(2).owned);
		Assert.True(Play.Shown("ForSale2"));
		Phone.Tap("Buy1");
		Assert.True(Play.Car(1).owned);
		Assert.True(Play.Shown("Owned1"));
		Assert.Equal(1, Singleton<PlayerController>.Instance.info.currentCar);
		Assert.Equal(0, Play.Wallet.money);
	}

	[Fact]
	public void UpgradesCostByPointsAndCarPriceAndStopAtTheMaxOrWhenUnaffordable()
	{
		Play.NewPlayer(1000);
		// At 9 points only one step is left before the max of 10. That step costs 380, taking
		// money from 1000 to 620.
		Play.Car(0).powerEnginePoints = 9;
		Phone.Tap("Power0");
		Assert.Equal(10, Play.Car(0).powerEnginePoints);
		Assert.Equal(620, Play.Wallet.money);
		Assert.False(Play.Live("Power0"));
		Phone.Tap("Aero0");
		Assert.Equal(2, Play.Car(0).massPoints);
		Phone.Tap("Nitro0");
		Assert.Equal(1, Play.Car(0).nitrogenePoints);
		// Aero and nitro together cost 475 (620 down to 145). The next nitro step costs 250, more
		// than the 145 left, so its button is dead.
		Assert.Equal(145, Play.Wallet.money);
		Assert.Equal("250", Play.Label("NitroPrice0"));
		Assert.False(Play.Live("Nitro0"));
		Assert.False(Phone.Tap("TopSpeed0"));
		Assert.Equal(1, Play.Car(0).topSpeedPoints);
	}

	[Fact]
	public void PaintGoesIntoTheCarsDataAndOntoTheRaceCar()
	{
		Play.NewPlayer();
		GameObject.Find("Picker0").GetComponent<UIColorPicker>().value = new Color(1, 0, 0);
		Engine.Frame();
		Assert.Equal(1f, Play.Car(0).r);
		Assert.Equal(0f, Play.Car(0).g);
		Assert.Equal(new Color(1, 0, 0), GameObject.Find("Car0").GetComponent<CarUI>().mat.color);
		Play.Race("Amateur1");
		Assert.Equal(new Color(1, 0, 0), Play.Player().GetComponent<CarSetup>().bodywork.material.color);
	}

	[Fact]
	public void PlayerDataOutlivesASceneChangeAndARestart()
	{
		Play.NewPlayer(1000, 20);
		// From 1000 money, one power step at 220 and the 300 paid for an amateur win give the 1080
		// checked below.
		Play.Wallet.UpdateBars(-7);
		Phone.Tap("Power0");
		GameObject.Find("Picker0").GetComponent<UIColorPicker>().value = new Color(0, 0, 1);
		Play.Race("Amateur1");
		Play.Drive(true);
		Phone.Tap("Back");
		// The first pass checks the state after coming back from the race scene. The second checks
		// it after a quit and a restart without a fresh player.
		for (int run = 0; run < 2; run++)
		{
			Assert.True(Play.Shown("Owned0"));
			Assert.Equal(2, Play.Car(0).powerEnginePoints);
			Assert.Equal(1f, Play.Car(0).b);
			Assert.Equal("1080", Play.Label("Money"));
			Assert.Equal(7, Play.Wallet.bars);
			Assert.Equal(20, Play.Wallet.honor);
			Assert.Equal(1, PlayerPrefs.GetInt("amateurRace"));
			Engine.Quit();
			Phone.Start(false);
		}
	}

	[Fact]
	public void ChallengeLadderShowsItsStatesAndTheWaitAfterALoss()
	{
		Engine.Reset();
		PlayerPrefs.SetInt("challengeRace", 1);
		// A lost challenge starts a two-hour wait. Dating the start 2 hours minus 3 seconds ago
		// leaves about 3 seconds, which 3.5 seconds of frames runs out.
		PlayerPrefs.SetString("StartedTime", DateTime.Now.AddHours(-2).AddSeconds(3).ToString());
		Phone.Start(false);
		Assert.True(Play.Shown("Defeated0"));
		Assert.False(Play.Shown("Current0"));
		Assert.True(Play.Shown("Current1"));
		Assert.True(Play.Shown("Locked2"));
		Assert.Equal("10", Play.Label("ChallengeReward1"));
		Assert.StartsWith("00:00:0", Play.Label("Wait1"));
		Assert.False(Play.Live("Challenge1Race"));
		Engine.RunSeconds(3.5f);
		Assert.False(Play.Shown("Wait1"));
		Assert.True(Play.Live("Challenge1Race"));
		Assert.Equal(180f, GameObject.Find("ChallengeList").transform.localPosition.y);
	}

	[Fact]
	public void ARaceButtonSendsItsEventAndLoadsTheRaceWithItsConfig()
	{
		Play.NewPlayer();
		ChallengeDTO config = GameObject.Find("Challenge0Race").GetComponent<ChallengeButton>().Config;
		string log = Play.Log(() => Phone.Tap("Challenge0Race"));
		Assert.Contains("Analytics design event: Challenge", log);
		GameController game = Singleton<GameController>.Instance;
		// The same config object the button holds must reach the game controller, and it must
		// carry the player's own car data.
		Assert.Same(config, game.dto);
		Assert.Same(Play.Car(0), game.dto.player);
		Assert.Equal(0.3f, Play.Player().GetComponent<InputController>().sensitivity);
	}

	[Fact]
	public void TheBetCheckDimsTheRacesThePlayerCannotCover()
	{
		Play.NewPlayer(400, 20);
		Phone.Tap("Races");
		Assert.False(Play.Live("Pro1"));
		Assert.Equal(0.5f, GameObject.Find("Pro1").GetComponent<UI2DSprite>().alpha);
		Assert.True(Play.Live("Amateur1"));
		// Cutting money from 400 to 300 makes Pro1 live, and raising honor from 20 to 35 dims it
		// again. Races is tapped twice each time so the list is shown again with the new wallet.
		Play.Wallet.UpdateMoney(-100);
		Phone.Tap("Races");
		Phone.Tap("Races");
		Assert.True(Play.Live("Pro1"));
		Play.Wallet.UpdateHonor(15);
		Phone.Tap("Races");
		Phone.Tap("Races");
		Assert.False(Play.Live("Pro1"));
	}

	[Fact]
	public void TutorialHintsFollowTheSavedStage()
	{
		Phone.Start();
		Assert.True(Play.Shown("HintBuy"));
		// Stage 1 replaces the buy hint with the race hint. Stage 2 is written straight to the
		// prefs and, after a restart, shows the upgrade hint.
		Phone.Tap("Buy0");
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialStage"));
		Assert.False(Play.Shown("HintBuy"));
		Assert.True(Play.Shown("HintRace"));
		PlayerPrefs.SetInt("tutorialStage", 2);
		Engine.Quit();
		Phone.Start(false);
		Assert.True(Play.Shown("HintUpgrade"));
		Assert.False(Play.Shown("HintRace"));
	}

	[Fact]
	public void AClickIsLogged()
	{
		Phone.Start();
		Assert.Contains("on click", Play.Log(() => Phone.Tap("Races")));
	}
}
