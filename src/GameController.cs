/*
 * Runs one race scene from setup to results. LoadRace places pooled cars on a start grid from the
 * level data and binds the HUD to the player's CarController. The first start-position event runs
 * the traffic-light sequence, and its green light starts the timer. Update tracks top speed, the
 * player's place and a stalled player, and switches to a slow-motion end camera near the finish.
 * Winner is reached from the race-end event, a stall or quitting, and settles rewards once per
 * race under the racing flag; GameEnded then pauses the game and shows results, and a rewarded ad
 * can double the payout through ExtraRewards.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Midelio;
using System.Collections.Generic;
using UnityStandardAssets.Vehicles.Car;
using UnityStandardAssets.Cameras;

public class GameController : Singleton<GameController>
{
	public GameObject StartPanel;
	public GameObject RaceEndedPanel;
	public UILabel RaceEndedTittle;
	public UIGrid gridReward;
	public GameObject honorReward;
	public GameObject moneyReward;
	public GameObject barReward;
	public GameObject GameUI;

	[HideInInspector]
	public LevelDTO dto;
	
	/// <summary>
	/// True from the first start-position event until Winner runs. It gates the place counter, the
	/// end camera and the timer loop, and it makes Winner settle a race only once.
	/// </summary>
	private bool racing;

	public ObjectPool pool;
	/// <summary>
	/// Shared start line in z; cars are spaced 4.5 units apart in x starting at xPositionFirst.
	/// </summary>
	public float zPosition;
	public float xPositionFirst;
	public GameObject trafficLight;
	public GameObject light;
	public Transform greenLight;
	public Transform yellowLight;
	public Transform redLight;

	public GameObject cameraPosition;
	public GameObject targetPrefab;


	//NITRO
	public PropertyBinding speedometer;
	public PropertyBinding speed;
	public PropertyBinding gear;
	public GameObject nitroBar;
	[HideInInspector]
	public float currentNitro;
	[HideInInspector]
	public float maxNitro;
	[HideInInspector]
	public float nitroVal;
	public GameObject nitroButton;
	public UILabel speedDescription;

	/// <summary>
	/// Rival cars in LoadRace order; index 0 is the first rival, placed in the slot left of the
	/// player.
	/// </summary>
	private GameObject[] rivalsGO;
	private GameObject playerGO;
	public UILabel gearLabel;
	private TweenPosition gearTween;

	/// <summary>
	/// Read by InputController to bound lane changes: lanes run from XMinLane to XMinLane +
	/// otherLanes * 4.5.
	/// </summary>
	public int otherLanes;
	public float XMinLane;

	[HideInInspector]
	public float timeRunning;
	public UILabel timeLabel;
	public UILabel totalCars;
	public UILabel playerPosition;

	public Transform speedcounter;

	CarController playerController;

	public UILabel otherTimeLabel;
	public UILabel topSpeedLabel;
	private float topSpeed;

	public GameObject MoreRewards;
	/// <summary>
	/// Reward tiles kept from Winner so that ExtraRewards can rewrite their labels; they stay null
	/// unless the player won that race type.
	/// </summary>
	private GameObject money;
	private GameObject bar;
    private GameObject honor;
	public GameObject WatchVideo;

	public AudioListener listener;

	public GameObject extraRewards;
	public UIGrid extraGrid;

	public AutoCam camera;

	public Transform carCameraPosition;
	public Transform endCameraPosition;

	/// <summary>
	/// True while the slow-motion end camera is active, so it is switched on at most once and
	/// undone in Winner.
	/// </summary>
	private bool endPosition;

	/// <summary>
	/// Set in Winner; GameEnded shows an interstitial ad only when this is false.
	/// </summary>
	private bool racewon;

	/// <summary>
	/// Seconds the player has been nearly still after the start; past 2 seconds the race is ended
	/// as a loss.
	/// </summary>
	private float noVelTime;

	// Use this for initialization
	void Start()
	{
		// Each subscription here is removed in OnDestroy, so these static events drop this
		// controller when the scene goes away.
		GeneralEventSystem.OnLevelFinishedLoadingWithConfigEvent += LoadRace;
		CarEvents.OnRaceEnd += Winner;
		CarEvents.OnStartPosition += TrafficLight;
		CarEvents.OnNitro += Nitro;
		CarEvents.OnReleaseNitro += ReleaseNitro;
		CarEvents.OnGear += Gear;

		gearTween = gearLabel.gameObject.GetComponent<TweenPosition>();

		SupersonicEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += AdClosed;

		// A finished race leaves timeScale at 0 and audio paused in GameEnded, so both are
		// restored when the scene starts again.
		Time.timeScale = 1f;
		AudioListener.pause = false;
		// A missing sound preference counts as sound on.
		if (PlayerPrefs.GetInt(BFKPreferences.PREF_SOUND_ON.ToString(), 1) == 1)
        {
			listener.enabled = true;
		}

        else
        {
			listener.enabled = false;
        }

	}
    private void OnApplicationQuit()
    {
		// Quitting mid-race settles it as a loss by passing a car index other than 0; after the
		// race has ended, Winner ignores the call.
		Winner(1);
    }

    void OnDestroy()
	{
		GeneralEventSystem.OnLevelFinishedLoadingWithConfigEvent -= LoadRace;
		CarEvents.OnRaceEnd -= Winner;
		CarEvents.OnStartPosition -= TrafficLight;
		CarEvents.OnNitro -= Nitro;
		CarEvents.OnReleaseNitro -= ReleaseNitro;
		CarEvents.OnGear -= Gear;

		SupersonicEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent -= AdClosed;

	}


	// Update is called once per frame
	void Update()
	{
		if (playerController != null && playerController.CurrentSpeed > topSpeed)
		{
			topSpeed = playerController.CurrentSpeed;
		}
		if(speedcounter.gameObject.activeInHierarchy)
        {
			// Needle angle from the gear fraction: 0 gives 33 degrees, 0.5 gives 1, 1 gives -31,
			// and anything beyond that is clamped at -31.
			float zRotation = 33 + playerController.fractionGear * -64;
			zRotation = Mathf.Max(zRotation, -31);
			speedcounter.localRotation = Quaternion.Euler(0, 0, zRotation);

			if (racing)
			{
				// Place is 1 plus the number of rivals further along z; with two of three rivals
				// ahead, the label shows 3.
				int position = 1;
				foreach (GameObject car in rivalsGO)
				{
					if (playerGO.transform.position.z < car.transform.position.z)
					{
						position++;
					}
				}
				playerPosition.text = position.ToString();
			}
        }

		if (camera != null)
		{
			if (playerGO != null && racing)
			{
				// Within 20 units of the end camera point, a rival less than 4 units away in z
				// triggers the slow-motion finish view once.
				if (endCameraPosition.position.z - playerGO.transform.position.z < 20f && !endPosition)
				{
					foreach (GameObject car in rivalsGO)
					{
						if (Mathf.Abs(car.transform.position.z - playerGO.transform.position.z) < 4f)
						{
							SetEndView();
							break;
						}
					}
				}
			}
		}

		// timeRunning is above zero only after the green light, so waiting at the start does not
		// count as a stall.
		if (timeRunning > 0f && playerGO!=null && playerGO.GetComponent<Rigidbody>().velocity.magnitude < 1f)
        {
			noVelTime += Time.deltaTime;

			if (noVelTime > 2f)
            {
				Winner(1);
            }
        }

		else
        {
			noVelTime = 0f;
        }

	}

    /// <summary>
    /// Expects the scene config to be a LevelDTO; the cast throws otherwise.
    /// </summary>
    void LoadRace(ISceneDTO obj)
	{

		dto = (LevelDTO)obj;
		rivalsGO = new GameObject[dto.rivals.Length];
		totalCars.text = (dto.rivals.Length + 1).ToString();

		// number is the grid slot: the first rival takes slot 0, the player the next slot, then
		// the other rivals, each slot 4.5 units further right.
		int number = 0;
		//set first player
		if (dto.rivals.Length > 0)
		{
			CarInfo rival = dto.rivals[0];
			GameObject rivalGO = pool.GetObjectForType(pool.ObjectPrefabs[rival.index].name, false, string.Empty);
			rivalGO.transform.position = new Vector3(xPositionFirst + number * 4.5f, rivalGO.transform.position.y, zPosition);
			rivalGO.GetComponent<CarSetup>().SetUp(rival, number);

			BigbootCarAI ai = rivalGO.GetComponent<BigbootCarAI>();
			// Each of the rival's gearErrorPoints lowers its gear error by gearErrorDecrement from
			// the base value.
			ai.error = BFKCar.baseGearError - rival.gearErrorPoints * BFKCar.gearErrorDecrement;
			ai.minNitroGear = rival.nitroError;

			// Each car steers toward its own target object; InputController and the AI move that
			// target between lanes.
			GameObject target = Instantiate(targetPrefab);
			target.GetComponent<CarTarget>().car = rivalGO;

			CarController cc = rivalGO.GetComponent<CarController>();
			cc.target = target;
			// This rival gets carIndex 1 while the player is 0; Winner treats index 0 as the
			// player's win.
			cc.carIndex = number+1;
			cc.isPlayer = false;
			rivalGO.GetComponent<CarAICollisionDetector>().target = target.GetComponent<CarTarget>();

			rivalsGO[0] = rivalGO;

			number++;
		}

		// The local playerGO hides the field until it is copied into this.playerGO below.
		GameObject playerGO = pool.GetObjectForType(pool.ObjectPrefabs[dto.player.index].name, false, string.Empty);
		playerGO.transform.position = new Vector3(xPositionFirst + number * 4.5f, playerGO.transform.position.y, zPosition);
		// Parenting the camera point to the player car makes it follow 5 units up and 6.5 behind.
		cameraPosition.transform.parent = playerGO.transform;
		cameraPosition.transform.localPosition = new Vector3(0, 5, -6.5f);
		playerGO.GetComponent<CarSetup>().SetUp(dto.player, number);
		playerGO.GetComponent<InputController>().sensitivity = dto.sensitivity;

		GameObject playerTarget = Instantiate(targetPrefab);
		playerTarget.GetComponent<CarTarget>().car = playerGO;

		playerController = playerGO.GetComponent<CarController>();
		playerController.isPlayer = true;
		playerController.target = playerTarget;
		playerController.carIndex = 0;

		this.playerGO = playerGO;

		number++;
		//set the other cars if need
		if (dto.rivals.Length == 3)
		{
			for (int i = 1; i < dto.rivals.Length; i++)
			{
				CarInfo rival = dto.rivals[i];
				GameObject rivalGO = pool.GetObjectForType(pool.ObjectPrefabs[rival.index].name, false, string.Empty);
				rivalGO.transform.position = new Vector3(xPositionFirst + number * 4.5f, rivalGO.transform.position.y, zPosition);
				rivalGO.GetComponent<CarSetup>().SetUp(rival, number);

				BigbootCarAI ai = rivalGO.GetComponent<BigbootCarAI>();
				ai.error = BFKCar.baseGearError - rival.gearErrorPoints * BFKCar.gearErrorDecrement;
				ai.minNitroGear = rival.nitroError;

				GameObject target = Instantiate(targetPrefab);
				target.GetComponent<CarTarget>().car = rivalGO;

				CarController cc = rivalGO.GetComponent<CarController>();
				cc.target = target;
				cc.carIndex = number;
				cc.isPlayer = false;
				rivalGO.GetComponent<CarAICollisionDetector>().target = target.GetComponent<CarTarget>();

				rivalsGO[i] = rivalGO;

				number++;
			}
		}

		// Bindings look members up by name, so these strings must match members of CarController.
		PropertyReference reference = new PropertyReference(playerController, "CurrentSpeed");
		speed.source = reference;

		PropertyReference referenceGear = new PropertyReference(playerController, "gearNum");
		gear.source = referenceGear;

		if (playerController.hasNitro)
		{
			// nitroTime is the capacity in seconds, so the bar starts full at 1.
			maxNitro = playerController.nitroTime;
			currentNitro = maxNitro;
			nitroVal = currentNitro / maxNitro;

			PropertyReference referenceNitro = new PropertyReference(this, "nitroVal");

			PropertyBinding nitro = nitroBar.GetComponent<PropertyBinding>();
			nitro.source = referenceNitro;

		}
        else
        {
			nitroBar.SetActive(false);
			nitroButton.SetActive(false);
        }

		timeRunning = 0;
		// A speedUnit of 0 or no value shows M/H, and any other value KM/H; the label text is
		// reused in the top speed result.
		if (PlayerPrefs.GetInt("speedUnit", 0) == 0)
		{
			speedDescription.text = "M/H";
		}
        else
        {
			speedDescription.text = "KM/H";
		}
	}
		/// <summary>
		/// Receives the carIndex of the finisher: 0 means the player won, and anything else is a
		/// loss. Only the first call while racing settles the race.
		/// </summary>
		void Winner(int car)
	{
		if (racing)
		{
			racing = false;

			if (endPosition)
			{
				// WaitForSeconds runs on scaled time, so at timeScale 0.15 the 0.25 second wait
				// lasts about 1.67 real seconds before normal speed returns.
				StartCoroutine(SetNormalView());
			}
			// A LevelNumber of -1 or lower takes the training branch below, which gives no
			// rewards.
			if (dto.LevelNumber > -1)
			{
				//player won
				if (car == 0)
				{
					RaceEndedTittle.text = "RACE WON";
					racewon = true;

					//Amateur mode
					if (dto.type == LevelDTO.Type.Amateur)
					{
						money = Instantiate(moneyReward);
						money.GetComponentInChildren<UILabel>().text = "+" + dto.moneyReward.ToString();
						gridReward.AddChild(money.transform);
						money.transform.localScale = new Vector3(1, 1, 1);

						// Rewards are sent to Inventory with a negative sign, the opposite of the
						// bet passed in StartRace.
						Inventory.Instance.UpdateMoney(-dto.moneyReward);

						if (dto.LevelNumber == 0)
						{
							//tutorial winning level 1
							PlayerPrefs.SetInt("tutorialStage", PlayerPrefs.GetInt("tutorialStage", 0) + 1);
						}

						// Stores the next level index as this mode's progress.
						PlayerPrefs.SetInt("amateurRace", dto.LevelNumber + 1);

					}
					//Pro Mode
					else if (dto.type == LevelDTO.Type.Pro)
					{
						honor = Instantiate(honorReward);
						//for each car you win both
						honor.GetComponentInChildren<UILabel>().text = "+" + (dto.honorBet * dto.rivals.Length).ToString();


						money = Instantiate(moneyReward);
						money.GetComponentInChildren<UILabel>().text = "+" + (dto.moneyBet * dto.rivals.Length).ToString();

						bar = Instantiate(barReward);
						bar.GetComponentInChildren<UILabel>().text = "+" + dto.barReward.ToString();

						gridReward.AddChild(money.transform);
						money.transform.localScale = new Vector3(1, 1, 1);
						gridReward.AddChild(bar.transform);
						bar.transform.localScale = new Vector3(1, 1, 1);
						gridReward.AddChild(honor.transform);
						honor.transform.localScale = new Vector3(1, 1, 1);

						// The payout covers the player's own stake plus one stake per rival. With
						// moneyBet 100 and 3 rivals, the label shows +300 and UpdateMoney gets
						// -400, after StartRace passed +100.
						Inventory.Instance.UpdateMoney(-dto.moneyBet * (dto.rivals.Length+1));
						Inventory.Instance.UpdateBars(-dto.barReward);
						Inventory.Instance.UpdateHonor(-dto.honorBet * (dto.rivals.Length+1));

						PlayerPrefs.SetInt("proRace", dto.LevelNumber + 1);

						if (dto.LevelNumber == 0)
						{
							//tutorial winning level 1
							PlayerPrefs.SetInt("tutorialStage", PlayerPrefs.GetInt("tutorialStage", 0) + 1);
						}
					}
					else if (dto.type == LevelDTO.Type.Challenge)
					{
						bar = Instantiate(barReward);
						bar.GetComponentInChildren<UILabel>().text = "+" + dto.barReward.ToString();

						gridReward.AddChild(bar.transform);

						bar.transform.localScale = new Vector3(1, 1, 1);

						PlayerPrefs.SetInt("challengeRace", dto.LevelNumber + 1);
						// An empty StartedTime marks the challenge as not waiting; a loss stores
						// the current time instead.
						PlayerPrefs.SetString("StartedTime", string.Empty);

						Inventory.Instance.UpdateBars(-dto.barReward);
					}

				}
				else
				{
					racewon = false;
					RaceEndedTittle.text = "RACE LOST";

					//amateur mode
					if (dto.type == LevelDTO.Type.Amateur)
					{
						GameObject moneyR = Instantiate(moneyReward);
						moneyR.GetComponentInChildren<UILabel>().text = "+0";
						gridReward.AddChild(moneyR.transform);
						moneyR.transform.localScale = new Vector3(1, 1, 1);
					}
					//pro mode
					else if (dto.type == LevelDTO.Type.Pro)
					{
						// The loss shows the stake already taken in StartRace; Inventory is not
						// called again here.
						GameObject honorR = Instantiate(honorReward);
						honorR.GetComponentInChildren<UILabel>().text = "-" + dto.honorBet.ToString();
						GameObject moneyR = Instantiate(moneyReward);
						moneyR.GetComponentInChildren<UILabel>().text = "-" + dto.moneyBet.ToString();
						GameObject barR = Instantiate(barReward);
						barR.GetComponentInChildren<UILabel>().text = "+0";

						gridReward.AddChild(moneyR.transform);
						moneyR.transform.localScale = new Vector3(1, 1, 1);
						gridReward.AddChild(barR.transform);
						barR.transform.localScale = new Vector3(1, 1, 1);
						gridReward.AddChild(honorR.transform);
						honorR.transform.localScale = new Vector3(1, 1, 1);
					}
					else if (dto.type == LevelDTO.Type.Challenge)
					{
						bar = Instantiate(barReward);
						bar.GetComponentInChildren<UILabel>().text = "+0";

						gridReward.AddChild(bar.transform);

						bar.transform.localScale = new Vector3(1, 1, 1);

						PlayerPrefs.SetString("StartedTime", System.DateTime.Now.ToString());
						// Valid only when dto is a ChallengeDTO, or the cast throws. The push is
						// scheduled hoursToWait ahead.
						int hours = ((ChallengeDTO)dto).hoursToWait;
						String name = ((ChallengeDTO)dto).name;
						SendPushRequest.SendPush("Drag Race", name + " is available again for a challenge!", hours);
					}

					// No extra rewards are offered after a loss.
					MoreRewards.SetActive(false);
				}
			}
			else
			{
				//training defeat
				PlayerPrefs.SetInt("train", 1);
				MoreRewards.SetActive(false);
			}

			// Both values are truncated to whole numbers; for example, 12.9 seconds shows as 12 S.
			topSpeedLabel.text = ((int)topSpeed).ToString() + " " + speedDescription.text;
			otherTimeLabel.text = ((int)timeRunning).ToString() + " S";

			// The Invoke delay runs on scaled time, so it stretches if slow motion is still on.
			Invoke("GameEnded", 2);
		}
	}

	/// <summary>
	/// Slows time to 0.15 and scales the physics step the same way, 0.02 * 0.15 = 0.003, so the
	/// number of physics steps per real second stays the same.
	/// </summary>
	public void SetEndView()
	{
		Time.timeScale = 0.15f;
		Time.fixedDeltaTime = 0.003f;
		camera.SetTarget(endCameraPosition);
		endPosition = true;
	}

	/// <summary>
	/// Returns to normal speed, the default 0.02 physics step and the car camera.
	/// </summary>
	IEnumerator SetNormalView()
	{
		yield return new WaitForSeconds(0.25f);
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		camera.SetTarget(carCameraPosition);
		endPosition = false;
	}

	public void WatchAdVideo()
	{
		// The reward arrives later through OnRewardedVideoAdRewardedEvent, and closing the ad
		// raises AdClosed.
		Supersonic.Agent.showRewardedVideo();
	}

	void OnRewardedVideoAdRewardedEvent(SupersonicPlacement placement)
	{
		ExtraRewards();
	}

	void AdClosed()
	{
		// If the ad closed without a reward, the extra panel is still hidden, so the watch button
		// is offered again.
		if(!extraRewards.activeInHierarchy)
        {
			WatchVideo.SetActive(true);
        }
	}

	/// <summary>
	/// Doubles the win payout: the shown tile's label is rewritten to twice the amount, the same
	/// amount is sent to Inventory again, and a copy tile is added to the extra grid. It depends on
	/// Winner having created money or bar for a win, since after a loss these are null.
	/// </summary>
	public void ExtraRewards()
	{
		//Amateur mode

		if (dto.type == LevelDTO.Type.Amateur)
		{
			money.GetComponentInChildren<UILabel>().text = "+" + (dto.moneyReward * 2).ToString();
			Inventory.Instance.UpdateMoney(-dto.moneyReward);

			GameObject moneyR = Instantiate(moneyReward);
			moneyR.GetComponentInChildren<UILabel>().text = "+" + dto.moneyReward.ToString();
			// Raising depth by 20 draws the tile above the results panel.
			moneyR.GetComponent<UI2DSprite>().depth += 20;
			moneyR.GetComponentInChildren<UILabel>().depth += 20;
			extraGrid.AddChild(moneyR.transform);
			moneyR.transform.localScale = new Vector3(1, 1, 1);
		}
		//Pro Mode
		else if (dto.type == LevelDTO.Type.Pro)
		{

			money.GetComponentInChildren<UILabel>().text = "+" + (dto.moneyBet * dto.rivals.Length * 2).ToString();
			bar.GetComponentInChildren<UILabel>().text = "+" + (dto.barReward * 2).ToString();

			// Pro mode doubles money and bars but not honor.
			Inventory.Instance.UpdateMoney(-dto.moneyBet * dto.rivals.Length);
			Inventory.Instance.UpdateBars(-dto.barReward);


			GameObject moneyR = Instantiate(moneyReward);
			moneyR.GetComponentInChildren<UILabel>().text = "+" + (dto.moneyBet * dto.rivals.Length).ToString();
			moneyR.GetComponent<UI2DSprite>().depth += 20;
			moneyR.GetComponentInChildren<UILabel>().depth += 20;
			extraGrid.AddChild(moneyR.transform);
			moneyR.transform.localScale = new Vector3(1, 1, 1);

			GameObject barR = Instantiate(barReward);
			barR.GetComponentInChildren<UILabel>().text = "+" + dto.barReward.ToString();
			barR.GetComponent<UI2DSprite>().depth += 20;
			barR.GetComponentInChildren<UILabel>().depth += 20;
			extraGrid.AddChild(barR.transform);
			barR.transform.localScale = new Vector3(1, 1, 1);

		}
		else if (dto.type == LevelDTO.Type.Challenge)
		{
			bar.GetComponentInChildren<UILabel>().text = "+" + (dto.barReward * 2).ToString();

			Inventory.Instance.UpdateBars(-dto.barReward);

			GameObject barR = Instantiate(barReward);
			barR.GetComponentInChildren<UILabel>().text = "+" + dto.barReward.ToString();
			barR.GetComponent<UI2DSprite>().depth += 20;
			barR.GetComponentInChildren<UILabel>().depth += 20;
			extraGrid.AddChild(barR.transform);
			barR.transform.localScale = new Vector3(1, 1, 1);
		}
		MoreRewards.SetActive(false);

		ShowExtra();
	}

	void ShowExtra()
    {
		extraRewards.SetActive(true);
		extraGrid.Reposition();
    }

	/// <summary>
	/// Needs LoadRace to have run first. Hands the player car to touch input and the rivals to
	/// their AI, announces the start, then stakes the bets with a positive sign.
	/// </summary>
	public void StartRace()
	{
		GameUI.SetActive(true);
		StartPanel.SetActive(false);

		playerGO.GetComponent<CarController>().enabled = true;
		playerGO.GetComponent<InputController>().enabled = true;
		playerGO.GetComponent<BigbootCarAI>().enabled = false;
		playerGO.GetComponent<CarAICollisionDetector>().enabled = false;
		foreach (GameObject car in rivalsGO)
		{
			car.GetComponent<CarController>().enabled = true;
			car.GetComponent<BigbootCarAI>().enabled = true;
			car.GetComponent<CarAICollisionDetector>().enabled = true;
			car.GetComponent<InputController>().enabled = false;

		}

		CarEvents.GameStart();
		Inventory.Instance.UpdateMoney(dto.moneyBet);
		Inventory.Instance.UpdateHonor(dto.honorBet);
	}


	/// <summary>
	/// Any car reaching its start position starts the light sequence; the racing flag makes later
	/// calls do nothing.
	/// </summary>
	void TrafficLight(int index)
	{
		if (!racing)
		{
			racing = true;
			StartCoroutine(Race());
		}
	}

	/// <summary>
	/// Green comes 6 seconds after the first start position: 2 seconds to show the light, 2 on red
	/// and 2 on yellow.
	/// </summary>
	IEnumerator Race()
	{
		trafficLight.SetActive(true);
		yield return new WaitForSeconds(2);
		light.SetActive(true);

		//red
		light.transform.position = redLight.position;
		yield return new WaitForSeconds(2);

		//yellow
		light.transform.position = yellowLight.position;
		yield return new WaitForSeconds(2);

		//green
		light.transform.position = greenLight.position;
		CarEvents.GreenLight();
		StartCoroutine(Timer());

		yield return new WaitForSeconds(0.5f);
		trafficLight.SetActive(false);

	}

	/// <summary>
	/// Stops once Winner clears racing, freezing timeRunning for the results.
	/// </summary>
	IEnumerator Timer()
	{
		while (racing)
		{
			timeRunning += Time.deltaTime;
			timeLabel.text = ((int)timeRunning).ToString();
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
	}

	public void Nitro()
	{
		// A press stops the drain of the press before, so one coroutine drains currentNitro.
		usingNitro = true;
		if (nitroBarRoutine != null) StopCoroutine(nitroBarRoutine);
		nitroBarRoutine = StartCoroutine(NitroBar());
	}

	public void ReleaseNitro()
	{
		usingNitro = false;
	}

	private bool usingNitro;
	private Coroutine nitroBarRoutine;

	/// <summary>
	/// Drains currentNitro by frame time, so a nitroTime of 3 lasts 3 seconds of holding, and after
	/// 1.5 seconds nitroVal is 0.5. It stops on release or when empty, keeping the rest for the
	/// next press.
	/// </summary>
	IEnumerator NitroBar()
	{
		Handheld.Vibrate();
		UIProgressBar bar = nitroBar.GetComponent<UIProgressBar>();

		float vibrate = 0f;
		while (currentNitro > 0f && usingNitro)
		{
			//when nitro starts, vibrate
			if (vibrate == 0 && currentNitro >= 0.5f)
			{
				Handheld.Vibrate();
			}
			// vibrate counts up and wraps at 0.5 seconds, so the phone buzzes about twice a second
			// while at least half a second of nitro is left.
			vibrate += Time.deltaTime;
			if (vibrate >= 0.5f)
			{
				vibrate = 0;
			}
			currentNitro -= Time.deltaTime;
			nitroVal = currentNitro / maxNitro;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
	}

	void Gear(string text, Color c)
	{
		gearLabel.text = text;
		gearLabel.color = c;
		StartCoroutine(ShowGearLabel());
	}

	IEnumerator ShowGearLabel()
	{
		gearTween.enabled = true;
		gearTween.PlayForward();

		// Waits the tween's length, then rewinds and disables it so the next gear change plays
		// from the start.
		yield return new WaitForSeconds(gearTween.duration);
		gearTween.ResetToBeginning();
		gearTween.enabled = false;
	}

	/// <summary>
	/// Runs after Winner's 2 second delay. timeScale 0 freezes the scene, and Start undoes this
	/// when the scene loads again.
	/// </summary>
	void GameEnded()
	{
		if(!racewon)
        {
			BFEventsAdvertising.ShowAd(AdvertisingManager.AdType.INTERSTITIAL);
        }
		Time.timeScale = 0;
		GameUI.SetActive(false);
		AudioListener.pause = true;
		RaceEndedPanel.SetActive(true);
		gridReward.Reposition();
	}

	/// <summary>
	/// Loads the menu without passing the level data, unlike Menu.
	/// </summary>
	public void Back()
	{
		Application.LoadLevel("Menu");
	}

	public void Menu()
	{
		Singleton<GeneralEventSystem>.Instance.LoadLevelWithConfig("Menu", dto);
	}
}
