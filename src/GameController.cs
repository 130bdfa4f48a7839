/*
 * Coordinates the game. Awake loads the save and copies upgrades, best distance and race counts
 * into fields, and SaveGameProgress writes them back and persists. Races move through RACE_STATE:
 * single runs go straight to RACING, party races pass through a COUNTDOWN ticked by Update, and
 * training stays in TRAINING. The race, training and picker set-ups all start with RaceExit, which
 * destroys the previous horses and resets the track, HUDs and pause menus. Each frame Update also
 * dispatches touches, ends an ad pause, adds play and ad time, and checks the free-spin clock once
 * a second.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game: save and mirrored progress, menus, single runs, party training and races, pause,
/// the rose bank, audio and the ad play-time throttle.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the instance that woke, and used as the shared access point.
	/// </summary>
	public static GameController staticGC;

	public static bool DebugLog = false;
	public static bool debugTest = false;
	public static bool cpuTest = false;
	public static bool keyboardInput = false;
	/// <summary>
	/// fingerId of the latest touch that began or ended, set in DispatchTouches; stays -1 until the
	/// first such touch.
	/// </summary>
	public static int lastTouchIndex = -1;
	public static int policeTalkIndex = 0;

	public static float pickerMaxTime = 20f;
	public static float trainingMaxTime = 30f;
	public static Vector3 turnOffPos = new Vector3(-1000f, 0f, 0f);
	public static string gameVersionStr = "v1.31";

	public enum BREED_TYPE
	{
		HORSE = 0,
		DONKEY,
		RHINO,
		PONY,
		TORTOISE,
		OSTRICH,
		CAMEL,
		ALLIGATOR,
		TURKEY,
		WILD_TURKEY,
		CHICKEN,
		ROADRUNNER,
		PENGUIN,
		UNICORN,
		OWL,
		EAGLE,
	}
	/// <summary>
	/// The order matches BREED_TYPE, so breedNames[(int)BREED_TYPE.CAMEL] is "Camel".
	/// </summary>
	public static string[] breedNames = new string[] { "Horse", "Donkey", "Rhino", "Pony", "Tortoise", "Ostrich", "Camel", "Alligator", "Turkey", "Wild Turkey", "Chicken", "Roadrunner", "Penguin", "Unicorn", "Owl", "Eagle" };

	/// <summary>
	/// Breed raced in party mode, indexed by PickerMenu.PARTY_BREED_TYPE.
	/// </summary>
	static int[] partyBreeds = new int[] { (int)BREED_TYPE.HORSE, (int)BREED_TYPE.TURKEY, (int)BREED_TYPE.PENGUIN };

	public enum UPGRADE_POW
	{
		FINISH_CREEPER = 0,
		DEFLATION,
		ROSE_MAGNET,
		SPIN_DAMPING,
		BUMP_DAMPING,
	}
	/// <summary>
	/// Indexed by UPGRADE_POW. LoadFromSave fills it from gameData.upgradePowers and
	/// SaveGameProgress copies it back.
	/// </summary>
	public static int[] upgradeAmounts = new int[5];

	/// <summary>
	/// In party races the times are indexed by finishing place, not by seat. Only entry 0 of the
	/// distances is written, by the single-run end.
	/// </summary>
	public static float[] playersWinTimes = new float[4];
	public static float[] playersWinDist = new float[4];

	/// <summary>
	/// NONE means no race is set up. TRAINING, COUNTDOWN and RACING each select a branch in Update
	/// or a query, and ENDED blocks a second race end.
	/// </summary>
	enum RACE_STATE
	{
		NONE,
		TRAINING,
		COUNTDOWN,
		RACING,
		ENDED,
	}

	// Scene references
	public Camera2D camera2D;
	public FinishLineCreeper finishLineCreeper;
	public GroundDistInfo groundDistInfo;
	public SpinWheelObj spinWheelObj;
	public AudioSource audioSource;

	public MainMenu mainMenu;
	public FirstTimeMenu firstTimeMenu;
	public DisableGesturesMenu disableGesturesMenu;
	public PickerMenuSingle pickerMenuSingle;
	public PickerMenu pickerMenuParty;
	public TrainingMenu trainingMenu;
	public PartyPayMenu partyPayMenu;
	public PauseMenu pauseMenu;
	public PauseMenuParty pauseMenuParty;
	public ResumeMenuAds resumeMenu;
	public DeathTipsMenu deathTipsMenu;
	public NewVersionMenu newVersionMenu;
	public SingleEndMenu singleEndMenu;
	public SingleNextPlayMenu singleNextPlayMenu;
	public WinnersMenu winnersMenu;
	public UpgradeMenu upgradeMenu;
	public SponsorsMenu sponsorsMenu;
	public RaceHUD raceHudSingle;
	public RaceHUDParty raceHudParty;

	public RaceTrackSingle raceTrackSingle;
	public RaceTrackTraining raceTrackTraining;
	/// <summary>
	/// Party tracks; TrackMenu's buttons pick by index, the picker's animal set by RaceTrack.breedType.
	/// </summary>
	public RaceTrack[] partyTracks = new RaceTrack[4];
	public RaceTrack raceTrackPartyTable;
	[HideInInspector]
	public RaceTrack raceTrackParty;
	[HideInInspector]
	public int raceTrackPartyIndex;

	/// <summary>
	/// Indexed by player number, like players.
	/// </summary>
	public PlayerTouchArea[] touchAreas = new PlayerTouchArea[4];

	// Prefabs
	public HorsePlayer[] horsePlayerCopy = new HorsePlayer[16];
	public BearClawObj bearClawCopy;
	public BoxingGloveActive boxingGloveActiveCopy;
	public CarrotAttractor carrotAttractorCopy;
	public ChompTeethObj chompTeethCopy;
	public DreidelObj dreidelCopy;
	public LaserNose laserNoseCopy;
	public RoseMagnet roseMagnetCopy;
	public BoxingGloveItem boxingGloveItemCopy;
	public CarrotsPowerItem carrotsCopy;
	public OatsPowerItem oatsCopy;
	public RoseBounceItem roseBounceCopy;
	public WaterPowerItem waterCopy;

	public FxSpawnList boostFxList;
	public FxSpawnList dirtMarkFxList;
	public FxSpawnList tableMarkFxList;
	public FxSpawnList turkeyPrintFxList;
	public FxSpawnList glueMarkFxList;

	// Audio
	public AudioClip audioButton;
	public AudioClip audioDice;
	public AudioClip audioTrash;
	public AudioClip[] audioBumpedOther = new AudioClip[6]; // by HorsePlayer.SOUND_TYPE

	public AudioClip[] audioBarrelBreak;
	public AudioClip audioBatStart;
	public AudioClip audioBearClaw;
	public AudioClip audioBigHit;
	public AudioClip audioBikerHit;
	public AudioClip audioBikerStart;
	public AudioClip[] audioBirdFlap;
	public AudioClip[] audioBirdFoot;
	public AudioClip audioBongHit;
	public AudioClip audioBoost;
	public AudioClip audioBootiesStart;
	public AudioClip audioBoxingGlove;
	public AudioClip[] audioBumpCup;
	public AudioClip[] audioBumpFork;
	public AudioClip[] audioBumpPlate;
	public AudioClip audioBumperStart;
	public AudioClip[] audioCarHit;
	public AudioClip[] audioCarStart;
	public AudioClip[] audioDogBark;
	public AudioClip audioDrinkWater;
	public AudioClip[] audioDrum = new AudioClip[4];
	public AudioClip audioEatOats;
	public AudioClip audioFeatherStorm;
	public AudioClip[] audioFlipper;
	public AudioClip audioFreeze;
	public AudioClip audioFreezeBreak;
	public AudioClip[] audioGatorBite;
	public AudioClip[] audioGlueClop;
	public AudioClip audioGrow;
	public AudioClip[] audioHebrew = new AudioClip[4];
	public AudioClip audioHitTurtle;
	public AudioClip[] audioHorseClop;
	public AudioClip audioLaserNoseStart;
	public AudioClip audioNewBestDist;
	public AudioClip[] audioPoliceSiren;
	public AudioClip[] audioPoliceTalk;
	public AudioClip audioPowExplosion;
	public AudioClip audioPrizeBell;
	public AudioClip[] audioRedRoseGet;
	public AudioClip[] audioRhinoNoise;
	public AudioClip audioRoseLose;
	public AudioClip audioSandStorm;
	public AudioClip audioShrink;
	public AudioClip audioSnowStorm;
	public AudioClip audioSnowThrow;
	public AudioClip[] audioSuperGobble;
	public AudioClip[] audioTeapotBreak;
	public AudioClip audioTimeSlowDown;
	public AudioClip audioTimeSpeedUp;
	public AudioClip[] audioTurkeyBoss;
	public AudioClip[] audioTurkeyFlyStart;
	public AudioClip audioWheelClick;
	public AudioClip[] audioWhip;

	public bool takeScreenShots = false;

	// State
	[HideInInspector]
	public bool singlePlayer = true;
	[HideInInspector]
	public bool setFirstLoad;
	[HideInInspector]
	public float raceRunDist;
	[HideInInspector]
	public float raceRunDistBEST;
	[HideInInspector]
	public float raceRunDistLast;
	[HideInInspector]
	public bool newRaceBest;
	[HideInInspector]
	public float raceRunTime;
	[HideInInspector]
	public float raceRunTimeForceEnd;
	[HideInInspector]
	public int racesRunCountSolo;
	[HideInInspector]
	public int racesRunCountParty;
	[HideInInspector]
	public int winPlaceCurrent;
	[HideInInspector]
	public int[] winsIntList = new int[4];

	/// <summary>
	/// Filled through AddNewMenu. DestroyActiveLevel drops entries whose objects were destroyed.
	/// </summary>
	List<MenuBase> menus = new List<MenuBase>();
	/// <summary>
	/// One slot per seat. A single run uses only slot 0. Every slot is null whenever no race or
	/// training is set up.
	/// </summary>
	HorsePlayer[] players = new HorsePlayer[4];
	/// <summary>
	/// Recorded in Start, so MakePlayer can put each area back where the scene placed it.
	/// </summary>
	Vector3[] touchAreaStartPos = new Vector3[4];
	/// <summary>
	/// Non-null exactly while a race or training is set up; RaceExit returns early when it is null.
	/// </summary>
	RaceTrack activeTrack;
	RACE_STATE raceState = RACE_STATE.NONE;
	bool mainMenuShown;
	bool paused;
	/// <summary>
	/// Marks a pause made for the TV ad. That pause never opens the resume menu and is lifted by
	/// Update.
	/// </summary>
	bool pausedForAd;
	/// <summary>
	/// Turns on when the first party horse finishes; from then on raceRunTimeForceEnd counts down
	/// to a forced end.
	/// </summary>
	bool forceEndCounting;
	float countdownTime;
	int countdownShown;
	float bumpSoundTimer;
	float freeSpinCheckTimer;
	/// <summary>
	/// Seconds spent racing in each mode since that mode's last reset.
	/// </summary>
	float[] adPlayTime = new float[2]; // 0 solo, 1 party

	/// <summary>
	/// The countdown length in seconds, which is also the first number shown.
	/// </summary>
	static int countdownMax = 3;
	/// <summary>
	/// Seconds the other party racers have after the winner crosses before the race is forced to
	/// end.
	/// </summary>
	static float raceRunTimeForceEndMax = 10f;
	static float adPlayTimeMin = 60f;
	static float bumpSoundTimeMin = 0.5f;
	/// <summary>
	/// 30 * 60 = 1800 seconds, the wait before the next free spin.
	/// </summary>
	static long freeSpinWaitSeconds = 30 * 60;

	void Awake()
	{
		staticGC = this;

		// Must run before LoadFromSave, which reads SaveLoadObj.savedGame.
		SaveLoadObj.Load();
		LoadFromSave();
	}

	void Start()
	{
		// Time.timeScale is static and outlives scenes, so it is reset to normal speed here.
		Time.timeScale = 1f;

		for (int i = 0; i < touchAreas.Length; i++)
		{
			touchAreaStartPos[i] = touchAreas[i].transform.position;
			// Hidden until MakePlayer turns a seat's area on for a race.
			touchAreas[i].gameObject.SetActive(false);
		}

		BarrelObj.BarrelsInit();
		StrawBale.StrawInit();
		TeapotObj.TeapotInit();
		TobaccoPlant.TobaccoPlantsInit();

		// Gives raceTrackParty a value before the tracks are initialised and before any pick.
		SetTrackParty(0);
		raceTrackTraining.Init();
		for (int i = 0; i < partyTracks.Length; i++)
		{
			partyTracks[i].Init();
		}
		raceTrackSingle.Init();
	}

	/// <summary>
	/// Copies the loaded save into the mirrored progress fields.
	/// </summary>
	void LoadFromSave()
	{
		GameSave save = SaveLoadObj.savedGame;
		for (int i = 0; i < upgradeAmounts.Length; i++)
		{
			// Only horse slot 0 carries the mirrored progress.
			upgradeAmounts[i] = save.gameData.upgradePowers[i];
		}
		raceRunDistBEST = save.horses[0].bestRaceDist;
		racesRunCountSolo = save.horses[0].racesRunSolo;
		racesRunCountParty = save.horses[0].racesRunParty;
	}

	/// <summary>
	/// Reverses LoadFromSave. The game totals are overwritten with slot 0's counters, then
	/// SaveLoadObj.Save persists the whole save.
	/// </summary>
	public void SaveGameProgress()
	{
		GameSave save = SaveLoadObj.savedGame;
		for (int i = 0; i < upgradeAmounts.Length; i++)
		{
			save.gameData.upgradePowers[i] = upgradeAmounts[i];
		}
		save.horses[0].bestRaceDist = raceRunDistBEST;
		save.horses[0].racesRunSolo = racesRunCountSolo;
		save.horses[0].racesRunParty = racesRunCountParty;
		save.gameData.racesRunTotalSolo = racesRunCountSolo;
		save.gameData.racesRunTotalParty = racesRunCountParty;

		SaveLoadObj.Save();
	}

	/// <summary>
	/// Leaving the app saves only a game that has progress: a look around, or a delete of all
	/// progress, leaves no save.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus is true when the app goes to the background and false when it returns; only
		// going away saves.
		if (pauseStatus && ProgressExists())
			SaveGameProgress();
	}

	void OnApplicationQuit()
	{
		if (ProgressExists())
			SaveGameProgress();
	}

	public bool ProgressExists()
	{
		return SaveLoadObj.ProgressExists();
	}

	public void ClearAllProgress()
	{
		// After the file is deleted a fresh GameSave replaces the one in memory, and LoadFromSave
		// zeroes the mirrored fields. The state the save does not hold is reset by hand below.
		SaveLoadObj.Delete();
		SaveLoadObj.savedGame = new GameSave();
		LoadFromSave();
		raceRunDistLast = 0;
		for (int i = 0; i < winsIntList.Length; i++)
		{
			winsIntList[i] = 0;
		}
		SingleNextPlayMenu.upgradesMessageDone = false;
		SingleNextPlayMenu.spinWheelMessageDone = false;
		deathTipsMenu.ResetAll();
		spinWheelObj.ResetAll();
		if (DebugLog)
			Debug.Log("GameController ClearAllProgress");
	}

	// Menus ----------------------------------------------------------------------------------------

	public void AddNewMenu(MenuBase menu)
	{
		menus.Add(menu);
	}

	public void SetSinglePlayer(bool single)
	{
		singlePlayer = single;
	}

	/// <summary>
	/// First launch shows the help pages and iOS party play the gesture hint; both end in PreparePicker.
	/// </summary>
	public void PreparePickerFirstTime()
	{
		// With no progress the first-time menu opens in either mode, before the gesture hint is
		// considered.
		if (!SaveLoadObj.ProgressExists())
		{
			firstTimeMenu.TurnOn();
		}
		else if (!singlePlayer && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			disableGesturesMenu.TurnOn();
		}
		else
		{
			PreparePicker();
		}
	}

	public void PreparePicker()
	{
		// Clears any horses and track left over from a race before the picker opens.
		RaceExit();
		firstTimeMenu.TurnOff();

		if (singlePlayer)
		{
			pickerMenuSingle.StartNamesAndSilksSolo(pickerMenuSingle.origPos);
			pickerMenuSingle.TurnOn();
		}
		else
		{
			Vector3 startPos = pickerMenuParty.origPos;
			// All four party seats start their animation from the same origin.
			pickerMenuParty.StartNamesAndSilks(new Vector3[] { startPos, startPos, startPos, startPos });
			pickerMenuParty.UpdateWins();
			pickerMenuParty.TurnOn();
		}
	}

	public void InitCameraZoomMenus()
	{
		camera2D.ResetToOrigin();
		camera2D.ZoomSnap(Camera2D.originalSize);
	}

	/// <summary>
	/// The main menu is the root screen: entering it ends any level and closes every other menu.
	/// </summary>
	public void DestroyActiveLevel()
	{
		RaceExit();
		// Unity's == null is also true for destroyed objects, so destroyed menus are dropped here
		// before being touched.
		menus.RemoveAll(m => m == null);
		foreach (MenuBase menu in menus)
		{
			if (menu != mainMenu && menu.gameObject.activeSelf)
			{
				menu.TurnOff();
			}
		}
	}

	public void ClearPlayerWins(int playerNum)
	{
		winsIntList[playerNum] = 0;
		pickerMenuParty.UpdateWins();
		PickerMenu.silkSelectMenuList[playerNum].RemoveTrashButton();
	}

	// Race set-up ----------------------------------------------------------------------------------

	public bool RaceRunning()
	{
		return raceState == RACE_STATE.RACING;
	}

	public bool TrainingActive()
	{
		return raceState == RACE_STATE.TRAINING;
	}

	public RaceTrack RaceTrackCurrent()
	{
		// Outside training the answer depends only on the mode, even when no race is running.
		if (raceState == RACE_STATE.TRAINING)
		{
			return raceTrackTraining;
		}
		return singlePlayer ? raceTrackSingle : raceTrackParty;
	}

	public RaceTrack.ENV_TYPE GetRaceTrackEnvType()
	{
		return RaceTrackCurrent().GetEnvType();
	}

	public bool NeedsDarkHud()
	{
		return RaceTrackCurrent().needsDarkHud;
	}

	public void SetTrackParty(int index)
	{
		raceTrackPartyIndex = index;
		raceTrackParty = partyTracks[index];
	}

	public void FindFirstBreedTrackParty(PickerMenu.PARTY_BREED_TYPE type)
	{
		// If no track has the type, the current party track stays selected.
		for (int i = 0; i < partyTracks.Length; i++)
		{
			if (partyTracks[i].breedType == type)
			{
				SetTrackParty(i);
				return;
			}
		}
	}

	public HorsePlayer GetCurrentPlayer()
	{
		return players[0];
	}

	public HorsePlayer[] GetPlayers()
	{
		return players;
	}

	public bool FinishLineChasing()
	{
		return finishLineCreeper.ChasingPlayer();
	}

	void SetRaceState(RACE_STATE newState)
	{
		raceState = newState;
		if (DebugLog)
			Debug.Log("GameController race state " + raceState);
	}

	/// <summary>
	/// Makes player num's horse from the breed prefab on the track start and hands it its touch area.
	/// </summary>
	HorsePlayer MakePlayer(int num, int breed, RaceTrack track, int countStart)
	{
		// The prefab is picked by breed and placed at the track's start marker for this seat.
		HorsePlayer horse = Instantiate(horsePlayerCopy[breed], track.horseStart[num].transform.position, Quaternion.identity);
		horse.gameObject.SetActive(true);
		horse.SetBreed(breed);
		horse.SetPlayerNum(num);
		horse.SetFirstGoal(track.raceGoals[0]);
		horse.PrepForRace();
		players[num] = horse;

		PlayerTouchArea area = touchAreas[num];
		area.transform.position = touchAreaStartPos[num];
		area.gameObject.SetActive(true);
		area.SetHorsePlayer(horse);
		area.SetPlayerNum(num);
		// countStart is 0 for single runs and training and countdownMax for a party race.
		area.PrepareForRace(countStart);
		horse.touchArea = area;
		return horse;
	}

	public void PrepareRace()
	{
		RaceExit();

		if (singlePlayer)
		{
			PrepareRaceSingle();
		}
		else if (!SaveLoadObj.savedGame.gameData.HasFreeRaces() && !partyPayMenu.AutoSkipPrepare())
		{
			partyPayMenu.CheckActivateNewWaitTime();
			partyPayMenu.TurnOn();
		}
		else
		{
			SaveLoadObj.savedGame.gameData.freeRaceCount++;
			RaceCountdownAfterPartyPay();
		}
	}

	void PrepareRaceSingle()
	{
		raceRunDist = 0;
		newRaceBest = false;
		// Single runs have no countdown and race at once.
		SetRaceState(RACE_STATE.RACING);

		activeTrack = raceTrackSingle;
		activeTrack.PrepareRace();

		HorsePlayer horse = MakePlayer(0, SaveLoadObj.savedGame.horses[0].breedType, activeTrack, 0);
		touchAreas[0].StartRace(false);

		SingleNextPlayMenu.freshRaceStarted = true;
		groundDistInfo.PrepForRace();
		finishLineCreeper.StartRace();
		raceHudSingle.TurnOn();
		pauseMenu.TurnOn();

		camera2D.SetFollowTarget(horse.gameObject);
		camera2D.SnapToTarget();
		camera2D.ZoomSnap(Camera2D.originalSize);
	}

	public void RaceStartReal()
	{
		raceHudSingle.RaceStartReal();
	}

	public void PrepareTraining()
	{
		RaceExit();
		SetRaceState(RACE_STATE.TRAINING);

		activeTrack = raceTrackTraining;
		activeTrack.PrepareRace();
		for (int i = 0; i < players.Length; i++)
		{
			// Training fills all four seats with the party breed. StartRace(true) is the training
			// start, unlike the false passed when a race begins.
			MakePlayer(i, partyBreeds[PickerMenu.partyBreedType], activeTrack, 0);
			touchAreas[i].StartRace(true);
		}

		trainingMenu.TurnOn();
		trainingMenu.ResetMenu();
	}

	/// <summary>
	/// Party start once the free-race gate is passed: horses on the party track, then the countdown.
	/// </summary>
	public void RaceCountdownAfterPartyPay()
	{
		RaceExit();
		SetRaceState(RACE_STATE.COUNTDOWN);

		activeTrack = raceTrackParty;
		activeTrack.PrepareRace();
		// The back blocker is on during the countdown, until TurnOffBackBlocker turns it off.
		activeTrack.backBlocker.SetActive(true);
		for (int i = 0; i < players.Length; i++)
		{
			MakePlayer(i, partyBreeds[PickerMenu.partyBreedType], activeTrack, countdownMax);
			touchAreas[i].SetCountdownText(countdownMax);
		}

		// Resets the countdown, race clock, force-end timer and place counter, so the first horse
		// to cross takes place 0.
		countdownTime = countdownMax;
		countdownShown = countdownMax;
		raceRunTime = 0;
		raceRunTimeForceEnd = raceRunTimeForceEndMax;
		forceEndCounting = false;
		winPlaceCurrent = 0;
	}

	void UpdateCountdown()
	{
		countdownTime -= Time.deltaTime;
		// CeilToInt turns the time left into the number shown. For example, 2.4 seconds left shows
		// 3 and 1.9 shows 2. Zero and below are never shown, because the race starts then instead.
		int newCount = Mathf.CeilToInt(countdownTime);
		if (newCount != countdownShown && newCount > 0)
		{
			countdownShown = newCount;
			for (int i = 0; i < touchAreas.Length; i++)
			{
				touchAreas[i].SetCountdownText(newCount);
			}
		}

		// This branch runs only once, because the state leaves COUNTDOWN.
		if (countdownTime <= 0)
		{
			for (int i = 0; i < touchAreas.Length; i++)
			{
				touchAreas[i].StartRace(false);
			}
			raceHudParty.TurnOn();
			pauseMenuParty.TurnOn();
			SetRaceState(RACE_STATE.RACING);
		}
	}

	// Race end -------------------------------------------------------------------------------------

	/// <summary>
	/// Single run end: the creeper caught the horse, or the player gave up from the pause screen.
	/// </summary>
	public void PlayerTouchedFinishCreeper(HorsePlayer player)
	{
		// A late call, or a call when no single run is racing, does nothing. This stops a run from
		// ending twice.
		if (raceState != RACE_STATE.RACING)
		{
			return;
		}
		SetRaceState(RACE_STATE.ENDED);

		player.SetCrossedFinish();
		finishLineCreeper.EndRace();
		pauseMenu.TurnOff();
		raceHudSingle.Reset();

		raceRunDistLast = raceRunDist;
		player.winPlace = 0;
		playersWinDist[0] = raceRunDist;
		// The distance must be strictly greater; equalling the best is not a new best.
		newRaceBest = raceRunDist > raceRunDistBEST;
		if (newRaceBest)
		{
			raceRunDistBEST = raceRunDist;
		}
		SaveLoadObj.savedGame.gameData.distanceTotal += raceRunDist;
		racesRunCountSolo++;
		// The result is saved at once, before any end screen opens.
		SaveGameProgress();

		deathTipsMenu.FindFirstTip();
		// At most one screen opens here. The new-version notice comes before a death tip, and only
		// the last branch goes straight to the end menu.
		if (SaveLoadObj.loadedNewVersionChange)
		{
			SaveLoadObj.loadedNewVersionChange = false;
			newVersionMenu.TurnOn();
		}
		else if (deathTipsMenu.CanShowTip())
		{
			deathTipsMenu.TurnOn();
		}
		else
		{
			RaceEndAfterDeathTips();
		}
	}

	public void RaceEndAfterDeathTips()
	{
		singleEndMenu.TurnOn();
		singleEndMenu.ProcessWinners(players);
	}

	/// <summary>
	/// Party: a horse reached the finish and its touch area took winPlaceCurrent.
	/// </summary>
	public void PlayerCrossedFinish(HorsePlayer player, bool crossed)
	{
		// Places go in crossing order. For example, the second horse across gets winPlace 1, and
		// its race time goes into playersWinTimes[1].
		player.winPlace = winPlaceCurrent;
		playersWinTimes[winPlaceCurrent] = raceRunTime;
		player.SetCrossedFinish();

		// Only the winner adds a win to its seat and starts the force-end count for the rest.
		if (winPlaceCurrent == 0)
		{
			winsIntList[player.playerNum]++;
			raceHudParty.StartEndCount();
			forceEndCounting = true;
			pauseMenuParty.ChangeToWinnersButton();
		}
		winPlaceCurrent++;

		// The race also ends here once the last horse that is still racing has crossed.
		if (AllPlayersFinished())
		{
			PartyRaceEnd();
		}
	}

	bool AllPlayersFinished()
	{
		for (int i = 0; i < players.Length; i++)
		{
			// A negative winPlace is taken to mean the horse has not finished. Empty seats and
			// horses marked didNotFinish do not hold up the end.
			if (players[i] != null && !players[i].didNotFinish && players[i].winPlace < 0)
			{
				return false;
			}
		}
		return true;
	}

	public void PlayerForceRaceEnd()
	{
		for (int i = 0; i < players.Length; i++)
		{
			// Every horse without a place is marked as not finished, so PartyRank puts it after
			// all finishers.
			if (players[i] != null && players[i].winPlace < 0)
			{
				players[i].didNotFinish = true;
			}
		}
		PartyRaceEnd();
	}

	void PartyRaceEnd()
	{
		// Only the first of the end paths counts: the last finisher, the forced end, or
		// RemoveNoRunPlayers. Later calls do nothing.
		if (raceState != RACE_STATE.RACING)
		{
			return;
		}
		SetRaceState(RACE_STATE.ENDED);
		racesRunCountParty++;
		SaveGameProgress();

		raceHudParty.Reset();
		pauseMenuParty.TurnOff();

		// The sort works on a copy, so players keeps seat order for RaceExit and other lookups.
		HorsePlayer[] sorted = (HorsePlayer[])players.Clone();
		System.Array.Sort(sorted, (a, b) => PartyRank(a).CompareTo(PartyRank(b)));
		winnersMenu.TurnOn();
		winnersMenu.ProcessWinners(sorted);
	}

	/// <summary>
	/// Finishers rank by place (0 to 3), horses that did not finish rank 100 plus their seat, and
	/// empty seats rank 200. For example, seat 2 not finishing gives 102, after every finisher and
	/// before seat 3 at 103.
	/// </summary>
	int PartyRank(HorsePlayer player)
	{
		if (player == null)
			return 200;
		if (player.didNotFinish)
			return 100 + player.playerNum;
		return player.winPlace;
	}

	/// <summary>
	/// Party: seats whose hooves were never touched drop out so the race can end without them.
	/// </summary>
	public void RemoveNoRunPlayers()
	{
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null && touchAreas[i].TouchedCount() == 0)
			{
				players[i].didNotFinish = true;
				players[i].gameObject.SetActive(false);
				touchAreas[i].gameObject.SetActive(false);
			}
		}
		// With no finisher yet, the race goes on even if every remaining seat was dropped.
		if (winPlaceCurrent > 0 && AllPlayersFinished())
		{
			PartyRaceEnd();
		}
	}

	public void TurnOffBackBlocker()
	{
		RaceTrackCurrent().backBlocker.SetActive(false);
	}

	/// <summary>
	/// Leaves any race or training; does nothing more than unpause when none is set up.
	/// </summary>
	public void RaceExit()
	{
		if (paused)
		{
			// UnPauseGame also hides the resume menu. The timeScale reset below covers a slow-down
			// with no pause.
			UnPauseGame();
		}
		Time.timeScale = 1f;
		// With nothing set up, RaceExit only unpauses and restores the time scale.
		if (activeTrack == null)
		{
			return;
		}

		if (raceState == RACE_STATE.TRAINING)
		{
			trainingMenu.TurnOff();
		}
		SetRaceState(RACE_STATE.NONE);

		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null)
			{
				players[i].CleanUp();
				Destroy(players[i].gameObject);
				players[i] = null;
			}
			// Touch areas are hidden for every seat, including empty ones.
			touchAreas[i].gameObject.SetActive(false);
		}
		activeTrack.CleanUp();
		activeTrack = null;

		finishLineCreeper.EndRace();
		raceHudSingle.Reset();
		raceHudParty.Reset();
		pauseMenu.TurnOff();
		pauseMenuParty.TurnOff();
		camera2D.ResetToOrigin();
	}

	// Pause ----------------------------------------------------------------------------------------

	public bool GamePaused()
	{
		return paused;
	}

	/// <summary>
	/// A pause by the player also takes over a pause under the TV ad, so the ad's end does not
	/// unpause it.
	/// </summary>
	public void PauseGame()
	{
		paused = true;
		// Clearing pausedForAd means UnPauseGame will later close the resume menu opened here.
		pausedForAd = false;
		Time.timeScale = 0f;
		resumeMenu.TurnOn();
	}

	/// <summary>
	/// Pause under the TV ad; Update unpauses when the ad has gone.
	/// </summary>
	public void PauseGameAds()
	{
		paused = true;
		pausedForAd = true;
		Time.timeScale = 0f;
	}

	public void UnPauseGame()
	{
		paused = false;
		Time.timeScale = 1f;
		// An ad pause never opened the resume menu, so only the flag is cleared.
		if (pausedForAd)
		{
			pausedForAd = false;
		}
		else
		{
			resumeMenu.TurnOff();
		}
	}

	// Roses ----------------------------------------------------------------------------------------

	public int GetRedRoseCountTotal()
	{
		int total = 0;
		// Sums every horse slot, while the Add methods only add to slot 0.
		for (int i = 0; i < SaveLoadObj.savedGame.horses.Length; i++)
		{
			total += SaveLoadObj.savedGame.horses[i].redRoseCount;
		}
		return total;
	}

	public int GetGoldRoseCountTotal()
	{
		int total = 0;
		for (int i = 0; i < SaveLoadObj.savedGame.horses.Length; i++)
		{
			total += SaveLoadObj.savedGame.horses[i].goldRoseCount;
		}
		return total;
	}

	public void AddRedRoseCollect(int amount = 1)
	{
		SaveLoadObj.savedGame.horses[0].redRoseCount += amount;
		// The _nospend totals only grow; the Use and Subtract methods leave them as they are.
		SaveLoadObj.savedGame.gameData.allRedRosesCollected_nospend += amount;
	}

	public void AddGoldRoseCollect(int amount = 1)
	{
		SaveLoadObj.savedGame.horses[0].goldRoseCount += amount;
		SaveLoadObj.savedGame.gameData.allGoldRosesCollected_nospend += amount;
	}

	public void SubtractRedRoseCollect()
	{
		if (SaveLoadObj.savedGame.horses[0].redRoseCount > 0)
		{
			SaveLoadObj.savedGame.horses[0].redRoseCount--;
		}
	}

	public void UseRedRoses(int cost)
	{
		SaveLoadObj.savedGame.horses[0].redRoseCount -= cost;
	}

	public void UseGoldRoses(int cost)
	{
		SaveLoadObj.savedGame.horses[0].goldRoseCount -= cost;
	}

	// Audio ----------------------------------------------------------------------------------------

	public void PlayAudioClip(AudioClip clip, float volume = 1f)
	{
		audioSource.PlayOneShot(clip, volume);
	}

	public void PlayRandomAudioClip(AudioClip[] clips, float volume = 1f)
	{
		// Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
		// be picked.
		PlayAudioClip(clips[Random.Range(0, clips.Length)], volume);
	}

	public void PlayButtonSound()
	{
		PlayAudioClip(audioButton);
	}

	public void PlayDiceSound()
	{
		PlayAudioClip(audioDice);
	}

	public void PlayTrashSound()
	{
		PlayAudioClip(audioTrash);
	}

	/// <summary>
	/// Also called every physics step while two bodies touch, so one voice per bumpSoundTimeMin.
	/// </summary>
	public void PlayHorseBumpedOtherSound(HorsePlayer.SOUND_TYPE soundType)
	{
		// Update lowers the timer every frame. For example, after a bump plays at time t, further
		// bumps are silent until t + 0.5 seconds.
		if (bumpSoundTimer <= 0)
		{
			bumpSoundTimer = bumpSoundTimeMin;
			PlayAudioClip(audioBumpedOther[(int)soundType]);
		}
	}

	// Ads and timers -------------------------------------------------------------------------------

	public bool AdCanShow()
	{
		// An ad may show once the current mode has 60 seconds of racing time. That time grows only
		// in the RACING state.
		return adPlayTime[singlePlayer ? 0 : 1] >= adPlayTimeMin;
	}

	public void AdsPlayTimeAdd(float seconds)
	{
		adPlayTime[singlePlayer ? 0 : 1] += seconds;
	}

	public void AdsResetCanShowSolo()
	{
		adPlayTime[0] = 0;
	}

	public void AdsResetCanShowParty()
	{
		adPlayTime[1] = 0;
	}

	public void FindNewFreeSpinTime()
	{
		// The next free spin is due 1800 seconds after the time SaveLoadObj gives.
		SaveLoadObj.savedGame.gameData.freeSpinNextTime = SaveLoadObj.FindNewFreeSpinTime() + freeSpinWaitSeconds;
	}

	void UpdateFreeSpin()
	{
		freeSpinCheckTimer += Time.deltaTime;
		// Time.deltaTime is scaled, so the check pauses while Time.timeScale is 0. Otherwise it
		// runs about once a second.
		if (freeSpinCheckTimer > 1f)
		{
			freeSpinCheckTimer = 0;
			GameData gameData = SaveLoadObj.savedGame.gameData;
			// A value of 0 means no spin is waiting. It is set back to 0 before FreeSpinFromTime,
			// so each wait gives a single spin.
			if (gameData.freeSpinNextTime > 0 && SaveLoadObj.FindTime() >= gameData.freeSpinNextTime)
			{
				gameData.freeSpinNextTime = 0;
				spinWheelObj.FreeSpinFromTime();
			}
		}
	}

	// Analytics ------------------------------------------------------------------------------------

	public void LogAnimalPurchasedEvent(string breedName)
	{
		// The event methods only write to the debug log, and only when DebugLog is on.
		if (DebugLog)
			Debug.Log("Event AnimalPurchased " + breedName);
	}

	public void LogFreeGiftClaimedEvent()
	{
		if (DebugLog)
			Debug.Log("Event FreeGiftClaimed");
	}

	public void LogPowerUpUsedEvent()
	{
		if (DebugLog)
			Debug.Log("Event PowerUpUsed");
	}

	public void LogTutorialCompleteEvent(int pages)
	{
		if (DebugLog)
			Debug.Log("Event TutorialComplete pages " + pages);
	}

	public void LogUpgradePurchasedEvent(string upgradeId)
	{
		if (DebugLog)
			Debug.Log("Event UpgradePurchased " + upgradeId);
	}

	// Screen ---------------------------------------------------------------------------------------

	float ScreenAspect()
	{
		float w = Screen.width;
		float h = Screen.height;
		// The ratio is always at least 1, whatever the orientation; 1920x1080 and 1080x1920 both
		// give about 1.78.
		return w > h ? w / h : h / w;
	}

	public bool iPhone5AspectRatio()
	{
		// A 16:9 screen (1.78) passes this test; a 4:3 screen (1.33) passes the iPad test below.
		return ScreenAspect() > 1.7f;
	}

	public bool iPadAspectRatio()
	{
		return ScreenAspect() < 1.4f;
	}

	/// <summary>
	/// 0 at 16:9 (iPhone 5), 1 at 4:3 (iPad).
	/// </summary>
	public float AspectRatioLerp()
	{
		// InverseLerp clamps to 0..1. For example, a 3:2 screen (1.5) gives (1.5 - 1.778) / (1.333
		// - 1.778), about 0.625, and a screen wider than 16:9 gives 0.
		return Mathf.InverseLerp(16f / 9f, 4f / 3f, ScreenAspect());
	}

	public static float iOSVersion()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return 0;
		}
		// "iPhone OS 9.3.1" on a device. The major version only: the callers' "> 7" asks for iOS 8, which has app-settings:.
		string[] words = SystemInfo.operatingSystem.Split(' ');
		int major;
		// If TryParse fails, major stays 0, the same result as on a platform that is not iOS.
		int.TryParse(words[words.Length - 1].Split('.')[0], out major);
		return major;
	}

	// Update ---------------------------------------------------------------------------------------

	/// <summary>
	/// A touch that begins or ends goes to the collider under it: hoof pads on iPhone take the tap as
	/// the keys give it (elsewhere their OnMouseDown counts it), everything else gets OnTouchDown or
	/// OnTouchUp.
	/// </summary>
	void DispatchTouches()
	{
		foreach (Touch touch in Input.touches)
		{
			bool began = touch.phase == TouchPhase.Began;
			// Touches that moved or stayed still are skipped; only the start and end of a touch
			// are dispatched.
			if (!began && touch.phase != TouchPhase.Ended)
			{
				continue;
			}
			lastTouchIndex = touch.fingerId;
			// OverlapPoint returns a single collider at the touch's world point, so a tap on empty
			// space is ignored.
			Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(touch.position));
			if (hit == null)
			{
				continue;
			}
			if (DebugLog)
				Debug.Log("touch " + touch.fingerId + " " + touch.phase + " on " + hit.name);
			hoofTouch hoof = hit.GetComponent<hoofTouch>();
			if (hoof != null && Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (began)
				{
					hoof.Touched();
					hoof.SetTouchDown(touch.fingerId);
				}
				else
				{
					hoof.SetTouchUp(touch.fingerId);
				}
			}
			else
			{
				// DontRequireReceiver lets a collider with no handler for the message ignore it
				// without an error.
				hit.SendMessage(began ? "OnTouchDown" : "OnTouchUp", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Update()
	{
		if (!mainMenuShown)
		{
			mainMenuShown = true;
			mainMenu.TurnOn();
		}

		DispatchTouches();

		// This is checked every frame. Update keeps running while Time.timeScale is 0, so an ad
		// pause can end here.
		if (pausedForAd && !AdThing.staticThis.AdIsShowing())
		{
			UnPauseGame();
		}

		// This uses scaled time, so time spent paused is not added to the play-time total.
		SaveLoadObj.savedGame.gameData.playTimeTotal += Time.deltaTime;
		// The bump timer may go below zero; PlayHorseBumpedOtherSound only checks whether it is at
		// or below 0.
		bumpSoundTimer -= Time.deltaTime;
		UpdateFreeSpin();

		switch (raceState)
		{
			case RACE_STATE.COUNTDOWN:
				UpdateCountdown();
				break;

			case RACE_STATE.RACING:
				AdsPlayTimeAdd(Time.deltaTime);
				if (singlePlayer)
				{
					// The run distance is the highest y the horse has reached; falling back down
					// never lowers it.
					raceRunDist = Mathf.Max(raceRunDist, GetCurrentPlayer().transform.position.y);
				}
				else
				{
					raceRunTime += Time.deltaTime;
					if (forceEndCounting)
					{
						raceRunTimeForceEnd -= Time.deltaTime;
						if (raceRunTimeForceEnd <= 0)
						{
							// The timer is clamped at 0. PlayerForceRaceEnd then sets ENDED, so
							// this branch does not run again.
							raceRunTimeForceEnd = 0;
							PlayerForceRaceEnd();
						}
					}
				}
				break;
		}
	}
}
