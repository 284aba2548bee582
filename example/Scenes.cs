// The engine's part: the Menu and Race scenes laid out in code, with the objects, components and
// inspector values that the game's scripts use, as the scene files would hold them. Art is left out.
using System;
using Midelio;
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Vehicles.Car;

public static class Scenes
{
	/// <summary>Lanes are 4.5 apart from x 0; the finish is a quarter mile from the line.</summary>
	public const float FinishZ = 402f;

	/// <summary>
	/// Each builder is registered under the scene name that SceneManager.LoadScene takes and that
	/// the race configs carry in sceneName ("Race"), so Phone.Start calls this before loading Menu.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("Race", Race);
	}

	// ---- Menu ----

	public static void Menu()
	{
		new GameObject("PlayerController").AddComponent<PlayerController>().sensitivity = 0.3f;
		// Inventory is created before the wallet bindings below. Its Awake runs inside
		// AddComponent, and on a later visit to Menu it finds the Inventory kept from before,
		// destroys this copy and leaves Instance on the kept one, so the labels show the saved
		// amounts.
		new GameObject("Inventory").AddComponent<Inventory>();
		// GeneralEventSystem and AdvertisingManager also call KeepAcrossScenes in Awake, so on a
		// return to Menu these new copies are destroyed and the kept ones go on serving.
		new GameObject("GeneralEventSystem").AddComponent<GeneralEventSystem>();
		GameObject ads = new GameObject("Advertising");
		ads.AddComponent<AdvertisingManager>().DebugEnabled = true;
		ads.AddComponent<AdmobIntersitial>();

		Transform ui = UIRoot();
		foreach (string wallet in new[] { "money", "bars", "honor" })
		{
			// The label is named after the wallet with a capital first letter: "money" gives
			// "Money", since a char plus a string concatenates to a string. The binding reads the
			// Inventory member named by wallet into the label's text, so these strings must match
			// Inventory's field names.
			PropertyBinding binding = Label(char.ToUpper(wallet[0]) + wallet.Substring(1), ui, "").gameObject.AddComponent<PropertyBinding>();
			binding.source = new PropertyReference(Singleton<Inventory>.Instance, wallet);
			binding.target = new PropertyReference(binding.GetComponent<UILabel>(), "text");
		}

		TutorialController tutorial = Make("Tutorial", ui).AddComponent<TutorialController>();
		// The three hints are parented to the UI root rather than to Tutorial and start inactive;
		// only this array ties them to the controller.
		tutorial.hints = new[] { Hint("HintBuy", "Buy your first car"), Hint("HintRace", "Win your first race"), Hint("HintUpgrade", "Upgrade your engine") };

		Transform garage = Make("Garage", ui).transform;
		// Entries are indexed 0 to 2, and car 0 costs 0 against 20000 and 45000. The index ends
		// every child's name, as in Buy1, so Phone can tap one car's widget by name.
		GarageEntry(garage, 0, 0, new Color(0.9f, 0.9f, 0.9f));
		GarageEntry(garage, 1, 20000, new Color(0.2f, 0.3f, 0.9f));
		GarageEntry(garage, 2, 45000, new Color(0.1f, 0.1f, 0.1f));

		ChallengeView view = Make("Challenges", ui).AddComponent<ChallengeView>();
		view.offset = Make("ChallengeList", view.transform);
		view.challenges = new Challenge[3];
		for (int i = 0; i < 3; i++)
			view.challenges[i] = ChallengeEntry(view.offset.transform, i);

		// RacePanel starts inactive, and GameObject.Find skips inactive objects, so Phone's "tap
		// Amateur1" reports nothing to tap until the Races button has toggled the panel on.
		GameObject panel = Make("RacePanel", ui);
		panel.SetActive(false);
		Button("Races", ui, () => panel.SetActive(!panel.activeSelf)).AddComponent<Click>();
		RaceController races = panel.AddComponent<RaceController>();
		panel.AddComponent<CheckMoneyBet>().raceController = races;
		// Config takes type, level, rival count, rival car and rival points. RaceButton's last
		// four arguments are money reward, money bet, honor bet and bar reward. Pro1, for
		// instance, sends three rivals in car 2 at 2 points, stakes 500 money and 10 honor, and
		// pays 3 bars.
		races.races = new[]
		{
			RaceButton("Amateur1", panel.transform, Config(LevelDTO.Type.Amateur, 0, 1, 1, 0), 300, 0, 0, 0),
			RaceButton("Amateur2", panel.transform, Config(LevelDTO.Type.Amateur, 1, 3, 1, 1), 600, 0, 0, 0),
			RaceButton("Pro1", panel.transform, Config(LevelDTO.Type.Pro, 0, 3, 2, 2), 0, 500, 10, 3),
			RaceButton("Training", panel.transform, Config(LevelDTO.Type.Amateur, -1, 1, 1, 0), 0, 0, 0, 0),
		};
		// Only the first race gets a tutorial check, at stage 1 and without passStage; Buy0 holds
		// stage 0 and Power0 holds stage 2, both with passStage.
		Tutorial(races.races[0].gameObject, 1, false);

		Button("MoreGames", ui, null).AddComponent<ShowInterstitial>().ShowOnClick = true;
	}

	static GameObject Hint(string name, string text)
	{
		GameObject hint = Label(name, UIRoot(), text).gameObject;
		hint.SetActive(false);
		return hint;
	}

	/// <summary>
	/// The chained assignment sets CheckOnClick to true, then CheckOnEnable to the same value.
	/// </summary>
	static void Tutorial(GameObject step, int stage, bool passStage)
	{
		CheckTutorial check = step.AddComponent<CheckTutorial>();
		check.stage = stage;
		check.CheckOnEnable = check.CheckOnClick = true;
		check.passStage = passStage;
	}

	static void GarageEntry(Transform garage, int index, int cost, Color paint)
	{
		GameObject entry = Make("Car" + index, garage);
		CarUI car = entry.AddComponent<CarUI>();
		car.index = index;
		car.cost = cost;
		car.mat = new Material { name = "Paint" + index, color = paint };
		entry.AddComponent<MeshRenderer>().material = car.mat;

		car.UI = Make("CarPanel" + index, entry.transform);
		car.picker = Make("Picker" + index, car.UI.transform).AddComponent<UIColorPicker>();
		car.picker.gameObject.SetActive(false);
		car.unLocked = Make("ForSale" + index, car.UI.transform);
		car.buyCost = Label("Price" + index, car.unLocked.transform, "");
		GameObject buy = Button("Buy" + index, car.unLocked.transform, car.Buy);
		// car.Buy is the click handler, so a tap on Buy<index> runs Buy; only car 0's buy button
		// carries tutorial stage 0.
		if (index == 0)
			Tutorial(buy, 0, true);
		car.bought = Label("Owned" + index, car.UI.transform, "OWNED").gameObject;

		// stats and improve are paired by position: Power with ImprovePower, TopSpeed with
		// ImproveTopSpeed, Aero with ImproveAerodynamics and Nitro with ImproveNitro. Reordering
		// one array without the other wires a button to the wrong upgrade.
		string[] stats = { "Power", "TopSpeed", "Aero", "Nitro" };
		Action[] improve = { car.ImprovePower, car.ImproveTopSpeed, car.ImproveAerodynamics, car.ImproveNitro };
		car.stats = new CarUI.Stat[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject button = Button(stats[i] + index, car.UI.transform, improve[i]);
			// Each Stat's two bars and its price label are children of its button, named for
			// example PowerPoints0, PowerMax0 and PowerPrice0.
			car.stats[i] = new CarUI.Stat
			{
				button = button,
				editablePoints = Make(stats[i] + "Points" + index, button.transform).AddComponent<UIProgressBar>(),
				fixedPoints = Make(stats[i] + "Max" + index, button.transform).AddComponent<UIProgressBar>(),
				improveCost = Label(stats[i] + "Price" + index, button.transform, ""),
			};
		}
		if (index == 0)
			Tutorial(car.stats[0].button, 2, true);
	}

	static Challenge ChallengeEntry(Transform list, int level)
	{
		// Each level gets LOCKED, DEFEATED and CURRENT labels. The reward label, race button and
		// wait label hang under CURRENT, so hiding CURRENT hides them too.
		Challenge challenge = Make("Challenge" + level, list).AddComponent<Challenge>();
		challenge.locked = Label("Locked" + level, challenge.transform, "LOCKED").gameObject;
		challenge.defeated = Label("Defeated" + level, challenge.transform, "DEFEATED").gameObject;
		challenge.current = Label("Current" + level, challenge.transform, "CURRENT").gameObject;
		challenge.reward = Label("ChallengeReward" + level, challenge.current.transform, "");
		challenge.hoursToWait = 2;

		// A challenge races one rival in car 2 at 3 + level points and pays 5 * (level + 1) bars.
		// Level 2, for example, gives 5 points, 15 bars and the name Challenger 3.
		ChallengeDTO config = Config(LevelDTO.Type.Challenge, level, 1, 2, 3 + level);
		config.barReward = 5 * (level + 1);
		config.hoursToWait = challenge.hoursToWait;
		config.name = "Challenger " + (level + 1);
		// RaceButton overwrites all four reward fields, so barReward is passed back in; passing 0
		// here would undo the assignment above.
		challenge.race = RaceButton("Challenge" + level + "Race", challenge.current.transform, config, 0, 0, 0, config.barReward);
		challenge.button = challenge.race.gameObject;

		challenge.time = Label("Wait" + level, challenge.current.transform, "").gameObject;
		// The Timer writes into the wait label's own UILabel, and that label starts inactive.
		challenge.timer = challenge.time.AddComponent<Midelio.Timer>();
		challenge.timer.label = challenge.time.GetComponent<UILabel>();
		challenge.time.SetActive(false);
		return challenge;
	}

	/// <summary>A race against rivals in car rivalCar, whose upgrades and gear skill grow with points.</summary>
	static ChallengeDTO Config(LevelDTO.Type type, int level, int rivals, int rivalCar, int points)
	{
		// Every race, challenge or not, is built as a ChallengeDTO, so RaceButton stores one
		// config type; the rival array has exactly rivals entries.
		ChallengeDTO config = new ChallengeDTO { sceneName = "Race", type = type, LevelNumber = level, rivals = new CarInfo[rivals] };
		for (int i = 0; i < rivals; i++)
		{
			// Rivals differ only in colour, with green rising 0.1 per rival: rival 2 is (0.8, 0.2,
			// 0.1). With points 3, power, top speed and mass get 3, nitro gets 3 / 2 = 1 by
			// integer division, and gear error gets 6.
			config.rivals[i] = new CarInfo(rivalCar, new Color(0.8f, 0.1f * i, 0.1f))
			{
				powerEnginePoints = points, topSpeedPoints = points, massPoints = points, nitrogenePoints = points / 2,
				gearErrorPoints = points * 2, nitroError = 3,
			};
		}
		return config;
	}

	static ChallengeButton RaceButton(string name, Transform parent, ChallengeDTO config, int moneyReward, int moneyBet, int honorBet, int barReward)
	{
		// The button gets no onClick; the ChallengeButton holds the config. The four reward fields
		// set here replace any set on config earlier, which ChallengeEntry relies on.
		ChallengeButton button = Button(name, parent, null).AddComponent<ChallengeButton>();
		config.moneyReward = moneyReward;
		config.moneyBet = moneyBet;
		config.honorBet = honorBet;
		config.barReward = barReward;
		button.Config = config;
		return button;
	}

	// ---- Race ----

	public static void Race()
	{
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		// The chained assignment sets XMinLane, then xPositionFirst, to 0, the x of the first
		// lane.
		game.xPositionFirst = game.XMinLane = 0;
		game.otherLanes = 5;
		game.zPosition = 0;

		ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
		// GetObjectForType finds prefabs by name, so these names are the lookup keys. Racers Car0
		// to Car2 sit at positions 0 to 2, with only Car0 given nitro; traffic sits at 3 and 4,
		// the minExtraIndex to maxExtraIndex range set below.
		pool.ObjectPrefabs = new[] { CarPrefab("Car0", true), CarPrefab("Car1", false), CarPrefab("Car2", false), TrafficPrefab("Van"), TrafficPrefab("Truck") };
		game.pool = pool;
		// One CarTarget prefab goes to both GameController and ExtraVehicles. With axis Z its lane
		// is an x, and it rides 5 ahead of its car in z. CarController.Move sets sideways speed to
		// three times the gap, capped at 5, so a 4.5 lane change starts at 5 and slows once the
		// gap falls below 5/3.
		GameObject target = Engine.Prefab("Target");
		target.AddComponent<CarTarget>().axis = CarTarget.Axis.Z;
		game.targetPrefab = target;

		ExtraVehicles traffic = new GameObject("Traffic").AddComponent<ExtraVehicles>();
		traffic.pool = pool;
		traffic.targetPrefab = target;
		traffic.minExtraIndex = 3;
		traffic.maxExtraIndex = 4;
		traffic.lanes = 3;
		// 13.5 is three lane widths of 4.5 from x 0.
		traffic.minX = 13.5f;
		// The z range of 150 to 600 spans FinishZ, which is 402.
		traffic.minZ = 150;
		traffic.maxZ = 600;

		game.cameraPosition = new GameObject("CarCamera");
		game.carCameraPosition = game.cameraPosition.transform;
		game.endCameraPosition = new GameObject("FinishCamera").transform;
		// This z is the finish line: each enabled CarController raises RaceEnd once its z reaches
		// endCameraPosition.z, so moving this object moves the finish.
		game.endCameraPosition.position = new Vector3(11.25f, 3, FinishZ);
		game.camera = new GameObject("Camera").AddComponent<AutoCam>();
		game.camera.SetTarget(game.carCameraPosition);
		game.listener = game.camera.gameObject.AddComponent<AudioListener>();

		game.trafficLight = new GameObject("TrafficLight");
		game.redLight = Make("Red", game.trafficLight.transform).transform;
		game.yellowLight = Make("Yellow", game.trafficLight.transform).transform;
		game.greenLight = Make("Green", game.trafficLight.transform).transform;
		// Red, yellow and green stack downward one unit apart; the light and the whole traffic
		// light start hidden.
		game.yellowLight.localPosition = new Vector3(0, -1, 0);
		game.greenLight.localPosition = new Vector3(0, -2, 0);
		game.light = Make("Light", game.trafficLight.transform);
		game.light.SetActive(false);
		game.trafficLight.SetActive(false);

		Transform ui = UIRoot();
		game.StartPanel = Make("StartPanel", ui);
		// StartPanel is the only race panel left active; GameUI and RaceEndedPanel are switched
		// off below.
		Button("Start", game.StartPanel.transform, game.StartRace);

		game.GameUI = Make("GameUI", ui);
		// Binding sets only the target end, the label's text, and returns the PropertyBinding,
		// which speed and gear hold.
		game.speed = Binding(Label("Speed", game.GameUI.transform, ""), "text");
		game.gear = Binding(Label("Gear", game.GameUI.transform, ""), "text");
		game.speedDescription = Label("Unit", game.GameUI.transform, "");
		game.gearLabel = Label("Shift", game.GameUI.transform, "");
		// The shift label's tween moves it to y 100 over half a second and starts disabled, so it
		// plays only once enabled.
		TweenPosition shift = game.gearLabel.gameObject.AddComponent<TweenPosition>();
		shift.to = new Vector3(0, 100, 0);
		shift.duration = 0.5f;
		shift.enabled = false;
		game.timeLabel = Label("Time", game.GameUI.transform, "0");
		game.totalCars = Label("Cars", game.GameUI.transform, "");
		game.playerPosition = Label("Place", game.GameUI.transform, "");
		game.speedcounter = Make("Needle", game.GameUI.transform).transform;
		game.nitroBar = Make("NitroBar", game.GameUI.transform);
		Binding(game.nitroBar.AddComponent<UIProgressBar>(), "value");
		// Each touch button sends its BFKInputKey. Only SpeedUp also has sendsTilt set, and only
		// NitroButton is kept, as game.nitroButton.
		TouchButton("SpeedUp", game.GameUI.transform, BFKInputKey.SPEED_UP).sendsTilt = true;
		TouchButton("GearUp", game.GameUI.transform, BFKInputKey.GEAR);
		game.nitroButton = TouchButton("NitroButton", game.GameUI.transform, BFKInputKey.NITRO).gameObject;
		game.GameUI.SetActive(false);

		game.RaceEndedPanel = Make("RaceEndedPanel", ui);
		game.RaceEndedTittle = Label("Result", game.RaceEndedPanel.transform, "");
		game.gridReward = Make("Rewards", game.RaceEndedPanel.transform).AddComponent<UIGrid>();
		game.otherTimeLabel = Label("RaceTime", game.RaceEndedPanel.transform, "");
		game.topSpeedLabel = Label("TopSpeed", game.RaceEndedPanel.transform, "");
		game.MoreRewards = Make("MoreRewards", game.RaceEndedPanel.transform);
		// watch is declared first because a lambda may not read a variable inside that variable's
		// own initializer. The lambda reads it at click time, after the assignment, hides the
		// button and then asks for the ad video.
		GameObject watch = null;
		watch = game.WatchVideo = Button("WatchVideo", game.MoreRewards.transform, () => { watch.SetActive(false); game.WatchAdVideo(); });
		game.extraRewards = Make("ExtraRewards", game.RaceEndedPanel.transform);
		game.extraGrid = Make("ExtraGrid", game.extraRewards.transform).AddComponent<UIGrid>();
		game.extraRewards.SetActive(false);
		Button("Back", game.RaceEndedPanel.transform, game.Back);
		Button("Menu", game.RaceEndedPanel.transform, game.Menu);
		game.RaceEndedPanel.SetActive(false);

		// Each reward prefab carries a sprite and a child label named, for example, MoneyWon.
		game.moneyReward = RewardPrefab("Money");
		game.barReward = RewardPrefab("Bars");
		game.honorReward = RewardPrefab("Honor");
	}

	/// <summary>A racer: driven by touch or by its AI, whichever StartRace turns on.</summary>
	static GameObject CarPrefab(string name, bool hasNitro)
	{
		GameObject car = Engine.Prefab(name);
		// The Rigidbody is added before CarController, whose RequireComponent would otherwise add
		// one itself, so this mass is the one Move divides torque by. 2000 / 1000 * 4 gives 8 m/s²
		// of push at full throttle in first gear and 4 in second.
		car.AddComponent<Rigidbody>().mass = 1000;
		Box(car);
		CarController controller = car.AddComponent<CarController>();
		controller.hasNitro = hasNitro;
		controller.nitroTime = 1.5f;
		controller.enabled = false;
		car.AddComponent<CarSetup>().bodywork = Make("Bodywork", car.transform).AddComponent<MeshRenderer>();
		car.GetComponent<CarSetup>().bodywork.material = new Material { name = name };
		car.AddComponent<BigbootCarAI>().enabled = false;
		CarAICollisionDetector detector = car.AddComponent<CarAICollisionDetector>();
		detector.detector = Detector(car);
		detector.enabled = false;
		car.AddComponent<InputController>().enabled = false;
		return car;
	}

	/// <summary>Traffic: its controller stays off and its AI drives it through Move.</summary>
	static GameObject TrafficPrefab(string name)
	{
		GameObject car = Engine.Prefab(name);
		// Heavier traffic gets less push: 2000 / 1800 * 4 is about 4.4 m/s² in first gear. With
		// the default MPH unit, m_Topspeed 45 makes each band 45 / 2.237 / 5, about 4.0 m/s.
		car.AddComponent<Rigidbody>().mass = 1800;
		Box(car);
		CarController controller = car.AddComponent<CarController>();
		controller.m_Topspeed = 45;
		controller.carIndex = -1;
		controller.enabled = false;
		car.AddComponent<BigbootCarAI>();
		car.AddComponent<ExtraCarCollisionDetector>().detector = Detector(car);
		return car;
	}

	static void Box(GameObject car)
	{
		// The box stands on the car's origin: centred 0.75 up with height 1.5, it is 2 wide and
		// 4.5 long, so its front face is at z 2.25.
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(2, 1.5f, 4.5f);
	}

	static GameObject Detector(GameObject car)
	{
		GameObject detector = Make("Detector", car.transform);
		// The detector sits 0.25 past that front face, at mid-height.
		detector.transform.localPosition = new Vector3(0, 0.75f, 2.5f);
		return detector;
	}

	static GameObject RewardPrefab(string name)
	{
		GameObject reward = Engine.Prefab(name + "Reward");
		reward.AddComponent<UI2DSprite>();
		Label(name + "Won", reward.transform, "");
		return reward;
	}

	static TouchInputButton TouchButton(string name, Transform parent, BFKInputKey key)
	{
		TouchInputButton button = Button(name, parent, null).AddComponent<TouchInputButton>();
		button.key = key;
		return button;
	}

	static PropertyBinding Binding(Component target, string member)
	{
		PropertyBinding binding = target.gameObject.AddComponent<PropertyBinding>();
		binding.target = new PropertyReference(target, member);
		return binding;
	}

	// ---- Widgets ----

	/// <summary>The UI sits far above the track, out of the cars' raycasts.</summary>
	static Transform UIRoot()
	{
		// The root is found or made once per scene, so every widget built in that scene shares it.
		// GameObject.Find returns a true null when nothing matches, which is why ?? works here.
		GameObject root = GameObject.Find("UI") ?? new GameObject("UI");
		root.transform.position = new Vector3(0, 1000, 0);
		return root.transform;
	}

	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// Children are zeroed after parenting, so every widget sits at its parent's origin and all
		// of the UI sits at the root's height.
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>A tappable widget: NGUI needs a collider to reach it.</summary>
	static GameObject Button(string name, Transform parent, Action onClick)
	{
		GameObject button = Make(name, parent);
		button.AddComponent<UI2DSprite>();
		button.AddComponent<BoxCollider>();
		// A UIButton is added only when there is a handler. Buttons built with null get their
		// behaviour from the component the caller adds, such as ChallengeButton or
		// TouchInputButton.
		if (onClick != null)
			button.AddComponent<UIButton>().onClick.Add(onClick);
		return button;
	}
}
