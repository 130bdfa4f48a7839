/*
 * Drives the end-of-race results screen. It clones its template rows, fills them with the winner's
 * name, horse name, silks and distance, and then runs a small state machine. Entering STRIPES
 * queues up to two offer buttons (video and free gift), which Update reveals one at a time before
 * it shows a next button. Pressing an offer moves to ACTIVE_WAIT; the ad or gift callbacks then
 * switch to ACTIVE_PRIZE or ACTIVE_GIFT, which fly a rose to the bank, credit roses and set
 * TURN_OFF. Update turns TURN_OFF into a handover to the next-play menu, and each active state
 * keeps the menu pinned to the 2D camera's x and y.
 */
using System;
using UnityEngine;

public class SingleEndMenu : MenuBase
{
	/// <summary>
	/// Number of result rows. At 1, the cloning loops in Start never run and slot 0 holds the
	/// template objects themselves. Raising it adds rows cloned 2 units lower each. The arrays
	/// below are sized from it when the instance is built.
	/// </summary>
	private static int maxPlaces = 1;

	private GameObject[] winnerNames = new GameObject[SingleEndMenu.maxPlaces];

	private GameObject[] placeTexts = new GameObject[SingleEndMenu.maxPlaces];

	private GameObject[] horseNames = new GameObject[SingleEndMenu.maxPlaces];

	private GameObject[] silkBacks = new GameObject[SingleEndMenu.maxPlaces];

	private GameObject[] silkFronts = new GameObject[SingleEndMenu.maxPlaces];

	private RaceDistText[] raceDists = new RaceDistText[SingleEndMenu.maxPlaces];

	public BreedSelectMenu breedsMenu;

	public MainMenu mainMenu;

	public GameObject textNameWinner;

	public GameObject textPlaceWinner;

	public GameObject textNameHorse;

	public GameObject silkBackCopy;

	public GameObject silkFrontCopy;

	public RaceDistText raceDistCopy;

	public RaceDistText raceDistBest;

	public RaceDistText raceDistLegacy;

	public TextMesh newBestTextMesh;

	public GameObject prizeGoldRose;

	public GameObject prizeGoldRoseShine;

	public TextMesh prizeGoldText;

	public GameObject bankGoldRoseSprite;

	public GameObject prizeRedRose;

	public GameObject prizeRedRoseShine;

	public GameObject bankRedRoseSprite;

	public TextMesh redRoseCollectedTextMesh;

	public TextMesh goldRoseCollectedTextMesh;

	public ButtonBase playButton;

	public ButtonBase customizeButton;

	public ButtonBase upgradesButton;

	public GameObject useUpgradesMessage;

	public ButtonBase sponsorsButton;

	public static bool spinWheelMessageDone;

	public static bool upgradesMessageDone;

	public GameObject buttonGroup;

	public VideoButtonSolo videoButton;

	public ButtonBase spinWheelButton;

	public GameObject useSpinWheelMessage;

	public TextMesh freeSpinText;

	public SpinWheelObj spinWheelObj;

	public WebLinkButton likeButton;

	public ButtonBase rateButton;

	public ButtonBase partyButton;

	public ButtonBase horsesButton;

	/// <summary>
	/// Static, so it is shared by every instance and survives menu closes; the first-run setup in
	/// TurnOn happens only once.
	/// </summary>
	private static bool didInit;

	/// <summary>
	/// Lump sum of red roses credited when the gift animation lands, on top of the small per-tick
	/// payouts.
	/// </summary>
	private int redRoseGiftAmount = 300;

	public TimedGiftButton freeGiftButton;

	public ButtonBase nextAfterStripeButton;

	public ButtonBase stripeVideo;

	public GameObject stripeGroup;

	/// <summary>
	/// Flips on each STRIPES entry, so the free gift is offered every other time unless its wait is
	/// nearly over.
	/// </summary>
	private bool freeGiftShow = true;

	/// <summary>
	/// Slots for the offer buttons queued in the current STRIPES pass, filled in order by
	/// AddStripeList; null marks an empty slot. stripedLength is static, so it is already set when
	/// this instance initializer runs.
	/// </summary>
	private ButtonBase[] stripedButtonsActive = new ButtonBase[SingleEndMenu.stripedLength];

	/// <summary>
	/// Every offer button that can appear in a pass; ClearStripeList hides all of them before a new
	/// pass.
	/// </summary>
	public ButtonBase[] stripedButtonsPossible = new ButtonBase[2];

	private float[] stripedButtonStartTime = new float[SingleEndMenu.stripedLength];

	private float stripeTimer;

	/// <summary>
	/// Seconds between revealing one offer button and the next, and after the last one, the next
	/// button.
	/// </summary>
	private float stripeShowTime = 0.75f;

	/// <summary>
	/// Time into ACTIVE at which the button group appears.
	/// </summary>
	private float buttonOnTime = 0.4f;

	private float redRoseTimer;

	/// <summary>
	/// Interval between small red-rose payouts during the gift animation.
	/// </summary>
	private float redRoseTimeMax = 0.1f;

	/// <summary>
	/// Captured in Start. Only its z is used, to keep the menu's depth while x and y follow the
	/// camera.
	/// </summary>
	private Vector3 posOffset = new Vector3();

	private static int stripedLength = 2;

	public enum STRIPE_TYPE
	{
		VIDEO,
		GIFT
	}

	public override void Start()
	{
		base.Start();
		this.posOffset = base.transform.position;
		// Each loop starts from the template's position and lowers y by 2 per clone, so row i sits
		// 2*i below row 0; clones take the template's parent. With maxPlaces 3, rows land at y,
		// y-2 and y-4.
		Vector3 position = this.textNameWinner.transform.position;
		for (int i = 1; i < this.winnerNames.Length; i++)
		{
			position.y -= 2f;
			this.winnerNames[i] = UnityEngine.Object.Instantiate(this.textNameWinner, position, Quaternion.identity);
			this.winnerNames[i].transform.parent = this.textNameWinner.transform.parent;
		}
		this.winnerNames[0] = this.textNameWinner;
		position = this.textNameHorse.transform.position;
		for (int j = 1; j < this.horseNames.Length; j++)
		{
			position.y -= 2f;
			this.horseNames[j] = UnityEngine.Object.Instantiate(this.textNameHorse, position, Quaternion.identity);
			this.horseNames[j].transform.parent = this.textNameHorse.transform.parent;
		}
		this.horseNames[0] = this.textNameHorse;
		position = this.textPlaceWinner.transform.position;
		for (int k = 1; k < this.placeTexts.Length; k++)
		{
			position.y -= 2f;
			this.placeTexts[k] = UnityEngine.Object.Instantiate(this.textPlaceWinner, position, Quaternion.identity);
			this.placeTexts[k].transform.parent = this.textPlaceWinner.transform.parent;
		}
		this.placeTexts[0] = this.textPlaceWinner;
		position = this.silkBackCopy.transform.position;
		for (int l = 1; l < this.silkBacks.Length; l++)
		{
			position.y -= 2f;
			this.silkBacks[l] = UnityEngine.Object.Instantiate(this.silkBackCopy, position, Quaternion.identity);
			this.silkBacks[l].transform.parent = this.silkBackCopy.transform.parent;
			// Fronts are cloned in the same loop as backs at the same position, so both arrays
			// must share a length.
			this.silkFronts[l] = UnityEngine.Object.Instantiate(this.silkFrontCopy, position, Quaternion.identity);
			this.silkFronts[l].transform.parent = this.silkFrontCopy.transform.parent;
		}
		this.silkBacks[0] = this.silkBackCopy;
		this.silkFronts[0] = this.silkFrontCopy;
		position = this.raceDistCopy.transform.position;
		for (int m = 1; m < this.raceDists.Length; m++)
		{
			position.y -= 2f;
			this.raceDists[m] = UnityEngine.Object.Instantiate(this.raceDistCopy, position, Quaternion.identity);
			this.raceDists[m].transform.parent = this.raceDistCopy.transform.parent;
		}
		this.raceDists[0] = this.raceDistCopy;
		// Labels exist for indices 0 to 7; a higher index would get an empty label.
		for (int n = 0; n < this.placeTexts.Length; n++)
		{
			string placeLabel = "";
			switch (n)
			{
			case 0:
				placeLabel = "1st ";
				break;
			case 1:
				placeLabel = "2nd ";
				break;
			case 2:
				placeLabel = "3rd ";
				break;
			case 3:
				placeLabel = "4th ";
				break;
			case 4:
				placeLabel = "5th ";
				break;
			case 5:
				placeLabel = "6th ";
				break;
			case 6:
				placeLabel = "7th ";
				break;
			case 7:
				placeLabel = "8th ";
				break;
			}
			this.placeTexts[n].gameObject.GetComponent<TextMesh>().text = placeLabel;
		}
		this.playButton.parentMenu = this;
	}

	public override void SetState(MenuBase.STATE newState)
	{
		// The base call runs first, so currentState already holds newState when the switch reads
		// it.
		base.SetState(newState);
		switch (this.currentState)
		{
		case MenuBase.STATE.ACTIVE:
			this.buttonGroup.gameObject.SetActive(false);
			this.stripeGroup.gameObject.SetActive(false);
			break;
		case MenuBase.STATE.TURN_OFF:
			this.buttonGroup.gameObject.SetActive(false);
			this.stripeGroup.gameObject.SetActive(false);
			break;
		case MenuBase.STATE.STRIPES:
			// The queue is rebuilt and the timer is zeroed, so the first reveal comes 0.75 s after
			// entry.
			this.ClearStripeList();
			this.stripeTimer = 0f;
			if (GameController.staticGC.AdCanShow())
			{
				this.AddStripeList(this.stripeVideo);
			}
			// A stored next gift time of 0 means no wait has been started yet, so one is started
			// before GetTimeLeft is read.
			if (SaveLoadObj.savedGame.gameData.nextFreeGiftTime == 0L)
			{
				this.freeGiftButton.ActivateNewWaitTime();
			}
			// Offered on alternating passes, or whenever fewer than 120 units of wait remain. The
			// video is queued first, so it takes slot 0 and is revealed first.
			if (this.freeGiftShow || this.freeGiftButton.GetTimeLeft() < 120L)
			{
				this.AddStripeList(this.freeGiftButton);
			}
			this.freeGiftShow = !this.freeGiftShow;
			this.stripeGroup.gameObject.SetActive(true);
			// Update keeps revealing stripes only while this button is hidden.
			this.nextAfterStripeButton.gameObject.SetActive(false);
			break;
		case MenuBase.STATE.ACTIVE_PRIZE:
			this.stripeGroup.gameObject.SetActive(false);
			this.prizeGoldRose.gameObject.SetActive(true);
			// The gold rose starts at the video button. The multiplier text shows only for more
			// than one rose, for example 3 gives "3x".
			this.prizeGoldRose.gameObject.transform.position = this.videoButton.transform.position;
			this.prizeGoldRoseShine.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			if (this.videoButton.roseCountGiven > 1)
			{
				this.prizeGoldText.gameObject.SetActive(true);
				this.prizeGoldText.text = this.videoButton.roseCountGiven + "x";
			}
			else
			{
				this.prizeGoldText.gameObject.SetActive(false);
			}
			this.buttonGroup.SetActive(false);
			break;
		case MenuBase.STATE.ACTIVE_GIFT:
			GameController.staticGC.LogFreeGiftClaimedEvent();
			// Presetting the timer to its maximum makes the first red-rose payout happen on the
			// first Update in ACTIVE_GIFT.
			this.redRoseTimer = this.redRoseTimeMax;
			this.stripeGroup.gameObject.SetActive(false);
			this.prizeRedRose.gameObject.SetActive(true);
			this.prizeRedRose.gameObject.transform.position = this.freeGiftButton.transform.position;
			this.prizeRedRoseShine.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			this.buttonGroup.SetActive(false);
			break;
		}
	}

	private void ClearStripeList()
	{
		// Empties every slot and hides every possible offer button, so a button left visible by an
		// earlier pass cannot linger.
		for (int i = 0; i < this.stripedButtonsActive.Length; i++)
		{
			this.stripedButtonsActive[i] = null;
			this.stripedButtonStartTime[i] = 0f;
		}
		for (int j = 0; j < this.stripedButtonsPossible.Length; j++)
		{
			this.stripedButtonsPossible[j].gameObject.SetActive(false);
		}
	}

	private void AddStripeList(ButtonBase newStripe)
	{
		// The button goes into the first empty slot and is hidden so that Update can reveal it
		// later. When all slots are taken, the button is not queued.
		for (int i = 0; i < this.stripedButtonsActive.Length; i++)
		{
			if (this.stripedButtonsActive[i] == null)
			{
				this.stripedButtonsActive[i] = newStripe;
				newStripe.gameObject.SetActive(false);
				this.stripedButtonStartTime[i] = 0f;
				break;
			}
		}
	}

	public void ProcessWinners(HorsePlayer[] players)
	{
		// Row i is filled from players[i]. Rows past the array or with a null entry show " -- ",
		// hide their silks and draw no distance.
		for (int i = 0; i < this.placeTexts.Length; i++)
		{
			if (i < players.Length && players[i] != null)
			{
				this.SetNamePlace(i, players[i]);
				this.SetNameHorse(i, players[i].horseName);
				this.SetSilks(i, players[i].playerNum);
				// The distance is looked up by the player's winPlace, not by the row index.
				this.raceDists[i].PrepDistForDraw(GameController.playersWinDist[players[i].winPlace]);
			}
			else
			{
				this.winnerNames[i].gameObject.GetComponent<TextMesh>().text = " -- ";
				this.horseNames[i].gameObject.GetComponent<TextMesh>().text = " -- ";
				this.silkBacks[i].gameObject.SetActive(false);
				this.silkFronts[i].gameObject.SetActive(false);
				this.raceDists[i].PrepNoDistForDraw();
			}
		}
		MenuBase.TossRoses(this.winnerNames[0].transform.position);
		MenuBase.TossRoses(this.horseNames[0].transform.position);
		// The legacy row is redrawn only when a positive stored distance exists.
		if (SaveLoadObj.savedGame.gameData.distanceTotal_preStamina > 0f)
		{
			this.raceDistLegacy.PrepDistForDraw(SaveLoadObj.savedGame.gameData.distanceTotal_preStamina);
		}
		this.raceDistBest.PrepDistForDraw(GameController.staticGC.raceRunDistBEST);
		// The new-best marker is visible only when GameController flags a new best.
		this.newBestTextMesh.gameObject.SetActive(GameController.staticGC.newRaceBest);
		this.UpdateBankText();
	}

	public void SetNamePlace(int index, HorsePlayer player)
	{
		this.winnerNames[index].gameObject.GetComponent<TextMesh>().text = player.playerName;
	}

	public void SetNameHorse(int index, string horseNameText)
	{
		// Wrapped in single quotes, so Star becomes 'Star'.
		this.horseNames[index].gameObject.GetComponent<TextMesh>().text = "'" + horseNameText + "'";
	}

	private void CheckUpgradeButtonShine()
	{
		// Shines when the gold total reaches the cheapest upgrade: 50 roses against a cost of 40
		// shines, 30 does not.
		if (GameController.staticGC.GetGoldRoseCountTotal() >= GameController.staticGC.upgradeMenu.FindLowestCost())
		{
			this.upgradesButton.TurnOnShine();
		}
		else
		{
			this.upgradesButton.TurnOffShine();
		}
	}

	private void CheckHorseButtonShine()
	{
		// The horses button shines when the gold roses equal or exceed the lowest breed cost.
		if (GameController.staticGC.GetGoldRoseCountTotal() >= this.breedsMenu.FindLowestCost())
		{
			this.horsesButton.TurnOnShine();
		}
		else
		{
			this.horsesButton.TurnOffShine();
		}
	}

	public override void TurnOn()
	{
		base.TurnOn();
		// Offers, prizes and messages start hidden; the STRIPES state entered at the end reveals
		// offers over time.
		this.buttonGroup.gameObject.SetActive(false);
		this.videoButton.gameObject.SetActive(false);
		this.prizeGoldRose.gameObject.SetActive(false);
		this.prizeRedRose.gameObject.SetActive(false);
		this.rateButton.gameObject.SetActive(false);
		this.useUpgradesMessage.gameObject.SetActive(false);
		this.useSpinWheelMessage.gameObject.SetActive(false);
		VideoButtonBase.lastUsedButton = null;
		// The legacy row is shown only when the stored pre-stamina distance is positive.
		if (SaveLoadObj.savedGame.gameData.distanceTotal_preStamina > 0f)
		{
			this.raceDistLegacy.gameObject.SetActive(true);
			this.raceDistLegacy.PrepDistForDraw(SaveLoadObj.savedGame.gameData.distanceTotal_preStamina);
		}
		else
		{
			this.raceDistLegacy.gameObject.SetActive(false);
		}
		this.customizeButton.gameObject.SetActive(true);
		this.horsesButton.gameObject.SetActive(true);
		this.playButton.gameObject.SetActive(true);
		this.upgradesButton.gameObject.SetActive(true);
		this.spinWheelButton.gameObject.SetActive(true);
		// Like and party get their button index but stay hidden.
		this.likeButton.buttonIndex = ButtonBase.BUTTONS.LIKE;
		this.likeButton.gameObject.SetActive(false);
		this.partyButton.buttonIndex = ButtonBase.BUTTONS.PARTY;
		this.partyButton.gameObject.SetActive(false);
		this.UpdateBankText();
		// Only on the first TurnOn, row 0 gets the best distance, player 0's silks and the first
		// picker entry's horse name, so the screen has content before ProcessWinners runs.
		if (!SingleEndMenu.didInit)
		{
			SingleEndMenu.didInit = true;
			this.raceDistBest.PrepDistForDraw(GameController.staticGC.raceRunDistBEST);
			this.SetSilks(0, 0);
			this.SetNameHorse(0, PickerMenu.horseNames[PickerMenu.nameSelectMenuList[0].horseNameIndex]);
		}
		// Entering STRIPES last starts the timed offer sequence.
		this.SetState(MenuBase.STATE.STRIPES);
	}

	private void UpdateBankText()
	{
		this.redRoseCollectedTextMesh.text = "" + GameController.staticGC.GetRedRoseCountTotal();
		this.goldRoseCollectedTextMesh.text = "" + GameController.staticGC.GetGoldRoseCountTotal();
		if (GameController.DebugLog)
		{
			Debug.Log(base.name + " update bank text, red " + GameController.staticGC.GetRedRoseCountTotal());
		}
	}

	public void SetSilks(int silkIndex, int playerNum)
	{
		// The back is recoloured in place, but the front is replaced. The old front is destroyed,
		// and a new one of the player's shape is placed at the back's position with z lowered by
		// 0.01, then given its colour and the back's scale. On the first call for a slot, the
		// destroyed object is the one Start placed there, which for row 0 is silkFrontCopy.
		this.silkBacks[silkIndex].gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkBackColor(playerNum);
		if (this.silkFronts[silkIndex] != null)
		{
			UnityEngine.Object.Destroy(this.silkFronts[silkIndex].gameObject);
			this.silkFronts[silkIndex] = null;
		}
		this.silkFronts[silkIndex] = UnityEngine.Object.Instantiate(PickerMenu.GetSilkFrontObject(playerNum), this.silkBacks[silkIndex].transform.position + new Vector3(0f, 0f, -0.01f), Quaternion.identity);
		this.silkFronts[silkIndex].gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkFrontColor(playerNum);
		this.silkFronts[silkIndex].transform.localScale = this.silkBacks[silkIndex].transform.localScale;
		this.silkFronts[silkIndex].gameObject.SetActive(true);
		// Assigning transform.parent keeps the world position, so the front stays on the back.
		this.silkFronts[silkIndex].gameObject.transform.parent = this.silkBacks[silkIndex].gameObject.transform.parent;
	}

	public override void AdFinished()
	{
		// Acts only while the menu object is active, so a callback after the menu has closed
		// starts no prize.
		if (base.gameObject.activeSelf)
		{
			this.SetState(MenuBase.STATE.ACTIVE_PRIZE);
		}
	}

	public override void GiftFinished()
	{
		if (base.gameObject.activeSelf)
		{
			this.SetState(MenuBase.STATE.ACTIVE_GIFT);
		}
	}

	private void Update()
	{
		// The pre-increment time lets the ACTIVE case detect the frame that crosses a threshold.
		float stateTimeBefore = this.currentStateTime;
		this.currentStateTime += Time.deltaTime;
		switch (this.currentState)
		{
		case MenuBase.STATE.TURN_OFF:
			// TURN_OFF set by any state is acted on here in the next frame, handing control to the
			// next-play menu.
			this.StartNextPlayMenu();
			break;
		case MenuBase.STATE.ACTIVE_WAIT:
			// After 2 s of waiting with no ad on screen, the next button appears as a way out.
			if (this.currentStateTime > 2f && !AdThing.staticThis.AdIsShowing() && !this.nextAfterStripeButton.gameObject.activeSelf)
			{
				this.nextAfterStripeButton.gameObject.SetActive(true);
			}
			base.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, this.posOffset.z);
			// Leaves the wait after 30 s with no ad showing, or at once if the video cannot show.
			if ((this.currentStateTime > 30f && !AdThing.staticThis.AdIsShowing()) || this.videoButton.VideoCantShow())
			{
				this.SetState(MenuBase.STATE.TURN_OFF);
			}
			break;
		case MenuBase.STATE.ACTIVE_PRIZE:
		{
			base.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, this.posOffset.z);
			float flightTime = 1.5f;
			// t runs from 0 to 1 over 1.5 s, so at 0.75 s the rose is halfway. Vector3.Lerp clamps
			// t, so the rose stays at the bank afterwards. The next line forces z 1.5 below the
			// menu.
			float t = this.currentStateTime / flightTime;
			this.prizeGoldRose.gameObject.transform.position = Vector3.Lerp(this.videoButton.transform.position, this.bankGoldRoseSprite.transform.position, t);
			this.prizeGoldRose.gameObject.transform.position = new Vector3(this.prizeGoldRose.transform.position.x, this.prizeGoldRose.transform.position.y, base.transform.position.z - 1.5f);
			// Each frame moves the angle 1% of the way toward 1000, for example from 0 to 10, so
			// the glow keeps turning at a rate tied to the frame rate.
			this.prizeGoldRoseShine.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Lerp(this.prizeGoldRoseShine.transform.eulerAngles.z, 1000f, 0.01f));
			// On landing, the roses are credited, the ad flag is reset, and freshRaceStarted is
			// cleared so the next video offer gives 1 rose; the bank text and both shines are
			// refreshed.
			if (this.currentStateTime > flightTime)
			{
				this.prizeGoldRose.gameObject.SetActive(false);
				this.SetState(MenuBase.STATE.TURN_OFF);
				GameController.staticGC.AdsResetCanShowSolo();
				GameController.staticGC.AddGoldRoseCollect(this.videoButton.roseCountGiven);
				SingleNextPlayMenu.freshRaceStarted = false;
				this.UpdateBankText();
				this.CheckUpgradeButtonShine();
				this.CheckHorseButtonShine();
			}
			break;
		}
		case MenuBase.STATE.ACTIVE_GIFT:
			this.redRoseTimer += Time.deltaTime;
			if (this.redRoseTimer >= this.redRoseTimeMax)
			{
				this.redRoseTimer = 0f;
				GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioRedRoseGet);
				// Random.Range with int bounds excludes the upper bound, so each tick adds 1 or 2.
				// At 60 fps a tick comes about every 6 frames, roughly 15 ticks over the flight.
				GameController.staticGC.AddRedRoseCollect(UnityEngine.Random.Range(1, 3));
				this.UpdateBankText();
			}
			base.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, this.posOffset.z);
			{
				float flightTime = 1.5f;
				float t2 = this.currentStateTime / flightTime;
				this.prizeRedRose.gameObject.transform.position = Vector3.Lerp(this.freeGiftButton.transform.position, this.bankRedRoseSprite.transform.position, t2);
				this.prizeRedRose.gameObject.transform.position = new Vector3(this.prizeRedRose.transform.position.x, this.prizeRedRose.transform.position.y, base.transform.position.z - 1.5f);
				this.prizeRedRoseShine.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Lerp(this.prizeRedRoseShine.transform.eulerAngles.z, 1000f, 0.01f));
				// On landing, 300 roses are added and a new gift wait is started.
				if (this.currentStateTime > flightTime)
				{
					this.prizeRedRose.gameObject.SetActive(false);
					this.SetState(MenuBase.STATE.TURN_OFF);
					GameController.staticGC.AddRedRoseCollect(this.redRoseGiftAmount);
					GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioRedRoseGet);
					this.UpdateBankText();
					this.freeGiftButton.ActivateNewWaitTime();
				}
			}
			break;
		case MenuBase.STATE.ACTIVE:
			// stateTimeBefore holds the time from before this frame's increment. The test is true
			// only on the frame that crosses 0.4 s, so the button group and spin-wheel checks run
			// once per entry into ACTIVE.
			if (stateTimeBefore < this.buttonOnTime && this.currentStateTime >= this.buttonOnTime)
			{
				this.buttonGroup.gameObject.SetActive(true);
				if (GameController.DebugLog)
				{
					Debug.Log(base.name + " spincost " + this.spinWheelObj.spinCostRoses + " roses " + GameController.staticGC.GetRedRoseCountTotal() + " free spin " + this.spinWheelObj.HasFreeSpin());
				}
				if (GameController.staticGC.GetRedRoseCountTotal() >= this.spinWheelObj.spinCostRoses || this.spinWheelObj.HasFreeSpin())
				{
					this.spinWheelButton.gameObject.SetActive(true);
				}
				else
				{
					this.spinWheelButton.gameObject.SetActive(false);
				}
				this.freeSpinText.gameObject.SetActive(this.spinWheelObj.HasFreeSpin());
			}
			base.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, this.posOffset.z);
			break;
		case MenuBase.STATE.STRIPES:
			// Every 0.75 s while the next button is hidden, the first queued hidden button is
			// revealed; once all are shown, the next tick shows the next button, which stops
			// further ticks. With both queued, the video appears at 0.75 s, the gift at 1.5 s and
			// next at 2.25 s.
			this.stripeTimer += Time.deltaTime;
			if (!this.nextAfterStripeButton.gameObject.activeSelf && this.stripeTimer > this.stripeShowTime)
			{
				this.stripeTimer = 0f;
				bool stripeShown = false;
				for (int i = 0; i < this.stripedButtonsActive.Length; i++)
				{
					if (this.stripedButtonsActive[i] != null && !this.stripedButtonsActive[i].gameObject.activeSelf)
					{
						this.stripedButtonsActive[i].gameObject.SetActive(true);
						if (this.stripedButtonsActive[i] == this.videoButton)
						{
							this.videoButton.TurnOn();
							if (SingleNextPlayMenu.freshRaceStarted)
							{
								// After a fresh race the video offers the computed extras;
								// otherwise it offers 1 rose.
								this.videoButton.SetRoseCount(this.videoButton.CalcRoseExtras());
							}
							else
							{
								this.videoButton.SetRoseCount(1);
							}
						}
						else if (this.stripedButtonsActive[i] == this.freeGiftButton)
						{
							this.freeGiftButton.TurnOn();
						}
						stripeShown = true;
						GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioHorseClop);
						break;
					}
				}
				if (!stripeShown)
				{
					GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioHorseClop);
					this.nextAfterStripeButton.gameObject.SetActive(true);
				}
			}
			// Each active state re-pins the menu to the camera's x and y at its original depth.
			base.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, this.posOffset.z);
			break;
		}
	}

	private void StartNextPlayMenu()
	{
		// This menu is turned off before the next-play menu turns on.
		this.TurnOff();
		GameController.staticGC.singleNextPlayMenu.TurnOn();
	}

	public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		// Returns true for handled buttons; default returns false for others.
		switch (buttonIndex)
		{
		case ButtonBase.BUTTONS.PLAY:
			this.TurnOff();
			// The current race is exited before the new one is prepared.
			GameController.staticGC.RaceExit();
			GameController.staticGC.PrepareRace();
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.NEXT:
			this.StartNextPlayMenu();
			return true;
		case ButtonBase.BUTTONS.CUSTOMIZE:
			this.TurnOff();
			GameController.staticGC.RaceExit();
			GameController.staticGC.PreparePicker();
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.UPGRADES:
			this.TurnOff();
			GameController.staticGC.upgradeMenu.TurnOn();
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.SPONSORS:
			this.TurnOff();
			GameController.staticGC.sponsorsMenu.TurnOn();
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.LIKE:
			// Like, rate and party hide their button and record in the save data that it was used.
			this.likeButton.gameObject.SetActive(false);
			SaveLoadObj.savedGame.gameData.showedLikeButton = true;
			return true;
		case ButtonBase.BUTTONS.RATE:
			this.rateButton.gameObject.SetActive(false);
			SaveLoadObj.savedGame.gameData.showedRateButton = true;
			return true;
		case ButtonBase.BUTTONS.PARTY:
			this.partyButton.gameObject.SetActive(false);
			SaveLoadObj.savedGame.gameData.showedPartyButton = true;
			return true;
		case ButtonBase.BUTTONS.WATCH_VIDEO:
			GameController.staticGC.PlayButtonSound();
			// The wait state is set before the ad is requested, so AdFinished's ACTIVE_PRIZE
			// replaces it. If the ad never completes, the 30 s wait timeout leads to TURN_OFF.
			this.SetState(MenuBase.STATE.ACTIVE_WAIT);
			this.videoButton.GetAd();
			return true;
		case ButtonBase.BUTTONS.FREE_GIFT:
			// A press before the gift is ready does nothing but is still reported as handled.
			if (this.freeGiftButton.GiftReady())
			{
				GameController.staticGC.PlayButtonSound();
				this.SetState(MenuBase.STATE.ACTIVE_WAIT);
				this.freeGiftButton.GetGift();
			}
			return true;
		default:
			return false;
		}
	}
}
