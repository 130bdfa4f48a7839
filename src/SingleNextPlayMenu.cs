/*
 * Post-race menu for solo play that follows the 2D camera, offers the next actions and can pay out
 * gold roses for a watched video. TurnOn picks the buttons to show, and may switch into one of two
 * one-time hint modes that hide the play, customize and horses buttons and show only the upgrades
 * or spin-wheel button. Update reveals the button group 0.4 seconds into the ACTIVE state and
 * decides whether to offer the video button. Pressing that button moves to ACTIVE_WAIT, and
 * AdFinished moves to ACTIVE_PRIZE. There a gold rose flies from the video button to the bank
 * sprite over 1.5 seconds, then the roses are credited and the menu returns to ACTIVE.
 */
using UnityEngine;

public class SingleNextPlayMenu : MenuBase
{
	/// <summary>
	/// Sets the size of every per-place array below. With 1, index 0 is the only valid index for
	/// SetNamePlace, SetNameHorse and SetSilks.
	/// </summary>
	private static int maxPlaces = 1;
	
	public BreedSelectMenu breedsMenu;
	public MainMenu mainMenu;

	GameObject[] winnerNames = new GameObject[maxPlaces];
	GameObject[] placeTexts = new GameObject[maxPlaces];
	public GameObject textNameWinner;
	public GameObject textPlaceWinner;
	
	GameObject[] horseNames = new GameObject[maxPlaces];
	public GameObject textNameHorse;
	
	GameObject[] silkBacks = new GameObject[maxPlaces];
	public GameObject silkBackCopy;
	GameObject[] silkFronts = new GameObject[maxPlaces];
	public GameObject silkFrontCopy;
	/// <summary>
	/// Static, so the best-distance display is prepared only on the first TurnOn for as long as the
	/// class's static state lives, not once per menu instance.
	/// </summary>
	static bool didInit;

	public RaceDistText raceDistBest;
	public RaceDistText raceDistCopy;
	public TextMesh newBestTextMesh;
	RaceDistText[] raceDists = new RaceDistText[maxPlaces];
	/// <summary>
	/// Start position of the menu. Only its z is reused, so the menu keeps its depth while its x
	/// and y follow the 2D camera.
	/// </summary>
	Vector3 posOffset;

	/// <summary>
	/// Seconds into the ACTIVE state after which the button group appears.
	/// </summary>
	float buttonOnTime = 0.4f;
	/// <summary>
	/// When true, the video button offers the bonus count from CalcRoseExtras instead of 1 rose. It
	/// is cleared here once a prize is collected.
	/// </summary>
	public static bool freshRaceStarted;
	
	public GameObject prizeGoldRose;
	public TextMesh prizeGoldText;
	public GameObject prizeGoldRoseShine;
	public GameObject bankGoldRoseSprite;
	
	public TextMesh redRoseCollectedTextMesh;
	public TextMesh goldRoseCollectedTextMesh;
	
	public ButtonBase playButton;
	public ButtonBase customizeButton;
	public ButtonBase upgradesButton;
	public GameObject useUpgradesMessage;
	public ButtonBase sponsorsButton;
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
	/// Static flags that limit each hint mode to one showing. TurnOn sets them, and nothing here
	/// clears them.
	/// </summary>
	public static bool spinWheelMessageDone;
	public static bool upgradesMessageDone;

	/// <summary>
	/// Set by TurnOn when a hint mode is on. While either is set, Update does not offer the video
	/// button.
	/// </summary>
	bool specialSetUpgrades;
	bool specialSetSpinWheel;
	#region base
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		posOffset = transform.position;
		
		// Each extra slot gets a copy placed 2 units below the previous one, under the same
		// parent. With maxPlaces at 1 the loop does not run, and slot 0 holds the original.
		Vector3 tempPos = raceDistCopy.transform.position;
		for ( int i = 1; i < raceDists.Length; ++i )
		{
			tempPos.y -= 2f;
			raceDists[i] = Instantiate( raceDistCopy, tempPos, Quaternion.identity );
			raceDists[i].transform.parent = raceDistCopy.transform.parent;
		}
		
		raceDists[0] = raceDistCopy;
		
		playButton.parentMenu = this;
	}

	public override void SetState( STATE newState )
	{
		base.SetState( newState );
		
		switch (currentState)
		{
		// Hides the button group so that Update can reveal it when the state time crosses
		// buttonOnTime.
		case STATE.ACTIVE:
			buttonGroup.gameObject.SetActive( false );
			break;
		case STATE.ACTIVE_PRIZE:
			prizeGoldRose.gameObject.SetActive( true );
			
			// The prize rose starts on the video button, the same point Update lerps it from.
			prizeGoldRose.gameObject.transform.position = videoButton.transform.position;
			
			prizeGoldRoseShine.transform.eulerAngles = new Vector3( 0f, 0f, 0f );
			
			// A count label such as "3x" appears only for more than one rose. A single rose shows
			// no label.
			if (videoButton.roseCountGiven > 1)
			{
				prizeGoldText.gameObject.SetActive(true);
				prizeGoldText.text = videoButton.roseCountGiven + "x";
			}
			else prizeGoldText.gameObject.SetActive(false);
			
			buttonGroup.SetActive( false );
			break;
		}
	}
	
	#endregion
	#region members
	public void SetNamePlace( int index, HorsePlayer player ) 
	{
		winnerNames[index].gameObject.GetComponent<TextMesh>().text = player.playerName;
	}
	
	public void SetNameHorse( int index, string horseNameText )
	{
		// The horse name is shown in single quotes, so Blaze becomes 'Blaze'.
		horseNames[index].gameObject.GetComponent<TextMesh>().text = "'" + horseNameText + "'";
	}
	#endregion
	
	void CheckUpgradeButtonShine()
	{
		// The button shines once the gold rose total reaches the cheapest upgrade. With 5 roses
		// and a lowest cost of 5, it shines.
		if (GameController.staticGC.GetGoldRoseCountTotal() >= GameController.staticGC.upgradeMenu.FindLowestCost())
		{
			upgradesButton.TurnOnShine();
		}
		else
		{
			upgradesButton.TurnOffShine();
		}
	}
	
	void CheckHorseButtonShine()
	{
		// Here the total must exceed the cheapest breed. With 5 roses and a lowest cost of 5, the
		// horses button stays dull.
		if (GameController.staticGC.GetGoldRoseCountTotal() > breedsMenu.FindLowestCost())
		{
			horsesButton.TurnOnShine();
		}
		else
		{
			horsesButton.TurnOffShine();
		}
	}
	
	public override void TurnOn()
	{
		base.TurnOn();
		
		// Everything is hidden first. The hint checks and the normal branch below then switch on
		// only what this visit should show.
		buttonGroup.gameObject.SetActive( false );
		
		videoButton.gameObject.SetActive(false);
		
		prizeGoldRose.gameObject.SetActive( false );
		
		
		rateButton.gameObject.SetActive(false);
		upgradesButton.gameObject.SetActive(false);
		spinWheelButton.gameObject.SetActive(false);
		useUpgradesMessage.gameObject.SetActive(false);
		useSpinWheelMessage.gameObject.SetActive(false);
		VideoButtonBase.lastUsedButton = null;
		
		
		specialSetUpgrades = false;
		specialSetSpinWheel = false;
		
		
		// Upgrades hint: it needs at least 8 solo races, no upgrade ever bought, at least one gold
		// rose, and the hint not yet shown. It is checked first, so when both hints qualify on one
		// visit, this one wins and the spin-wheel hint waits for a later TurnOn.
		if (GameController.staticGC.racesRunCountSolo >= 8 &&
			SaveLoadObj.savedGame.gameData.upgradesPurchased == 0 &&
			upgradesMessageDone == false &&
			GameController.staticGC.GetGoldRoseCountTotal() > 0)
		{
			specialSetUpgrades = true;
			upgradesMessageDone = true;
			upgradesButton.gameObject.SetActive(true);
			useUpgradesMessage.gameObject.SetActive(true);
			spinWheelButton.gameObject.SetActive(false);
		}


		// Spin-wheel hint: it needs at least 4 solo races, the wheel never used, and enough red
		// roses for the starting spin cost. With 5 races, 0 spins and enough roses, only the
		// spin-wheel button and its message are shown.
		if (GameController.staticGC.racesRunCountSolo >= 4 &&
			specialSetUpgrades == false &&
			SaveLoadObj.savedGame.gameData.statSpinwheelUsed == 0 &&
			spinWheelMessageDone == false &&
			GameController.staticGC.GetRedRoseCountTotal() >= SpinWheelObj.spinCostRosesStart )
		{
			specialSetSpinWheel = true;
			spinWheelMessageDone = true;
			spinWheelButton.gameObject.SetActive(true);
			useSpinWheelMessage.gameObject.SetActive(true);
			upgradesButton.gameObject.SetActive(false);
		}
		
		
		// On a normal visit, play, customize and horses come back along with upgrades and spin
		// wheel. Like and party get their button indices and stay hidden. In a hint mode the three
		// main buttons are hidden, and only the hinted button from above is on.
		if (specialSetUpgrades == false &&
			specialSetSpinWheel == false )
		{
			customizeButton.gameObject.SetActive(true);
			horsesButton.gameObject.SetActive(true);
			playButton.gameObject.SetActive(true);
			
			upgradesButton.gameObject.SetActive(true);
			spinWheelButton.gameObject.SetActive(true);
			
			likeButton.buttonIndex = ButtonBase.BUTTONS.LIKE;
			likeButton.gameObject.SetActive(false);
			
			partyButton.buttonIndex = ButtonBase.BUTTONS.PARTY;
			partyButton.gameObject.SetActive(false);
		}
		else
		{
			customizeButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(false);
			horsesButton.gameObject.SetActive(false);
		}
		
		CheckUpgradeButtonShine();
		CheckHorseButtonShine();
		
		UpdateBankText();
		
		// The best distance is prepared for drawing from raceRunDistBEST only on the first TurnOn.
		if (didInit == false)
		{
			didInit = true;
			
			raceDistBest.PrepDistForDraw( GameController.staticGC.raceRunDistBEST );
		}
	}
	
	void UpdateBankText()
	{
		// Concatenating with an empty string turns the counts into text.
		redRoseCollectedTextMesh.text = "" + GameController.staticGC.GetRedRoseCountTotal();
		goldRoseCollectedTextMesh.text = "" + GameController.staticGC.GetGoldRoseCountTotal();
		if (GameController.DebugLog)
		Debug.Log(name + " update bank text, red " + GameController.staticGC.GetRedRoseCountTotal());
	}
	
	public void SetSilks( int silkIndex, int playerNum )
	{
		// The back keeps its object and only takes the player's back colour. The front is a
		// separate object for each player, so each call destroys the old front and creates a new
		// one.
		silkBacks[silkIndex].gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkBackColor( playerNum );
		
		if (silkFronts[silkIndex] != null)
		{
			Destroy( silkFronts[silkIndex].gameObject );
			silkFronts[silkIndex] = null;
		}
		
		// The new front sits 0.01 lower in z than the back, which separates the two layers.
		silkFronts[silkIndex] = 
			Instantiate( PickerMenu.GetSilkFrontObject( playerNum ),  
			            silkBacks[silkIndex].transform.position + new Vector3( 0f, 0f, -0.01f),
			            Quaternion.identity );
		silkFronts[silkIndex].gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkFrontColor( playerNum );
		
		silkFronts[silkIndex].transform.localScale = silkBacks[silkIndex].transform.localScale;
		// The new front takes the back's scale and parent, and it is left inactive.
		silkFronts[silkIndex].gameObject.SetActive( false );
		
		silkFronts[silkIndex].gameObject.transform.parent = silkBacks[silkIndex].gameObject.transform.parent;
	}
	
	public override void AdFinished()
	{
		// The prize is paid out only if the menu is still active when the ad ends.
		if (gameObject.activeSelf)
		{
			SetState(STATE.ACTIVE_PRIZE); 
		}
	}
	
	#region update
	
	void Update ()
	{
		// The previous time is kept so that ACTIVE can find the single frame where the timer
		// crosses buttonOnTime.
		float tempLastTime = currentStateTime;
		currentStateTime += Time.deltaTime;
		
		switch ( currentState )
		{
		case STATE.ACTIVE_WAIT:
			transform.position = new Vector3( GameController.staticGC.camera2D.transform.position.x,
				                                 GameController.staticGC.camera2D.transform.position.y,
				                                 posOffset.z );
			
			// If 30 seconds pass and no ad is showing, the menu drops back to ACTIVE with no
			// prize.
			if ( currentStateTime > 30f && AdThing.staticThis.AdIsShowing() == false )
			{
				SetState( STATE.ACTIVE );
			}
		break;
		case STATE.ACTIVE_PRIZE:
			transform.position = new Vector3( GameController.staticGC.camera2D.transform.position.x,
			                                 GameController.staticGC.camera2D.transform.position.y,
			                                 posOffset.z );
			
			
			
			float prizeGoldRoseTIME = 1.5f;
			float prizeGoldRoseZ = -1.5f;
			
			// t runs from 0 to 1 over 1.5 seconds. At 0.75 seconds the rose is halfway from the
			// video button to the bank sprite, and Vector3.Lerp clamps any t above 1.
			float t = currentStateTime / ( prizeGoldRoseTIME );
			
			prizeGoldRose.gameObject.transform.position = Vector3.Lerp( videoButton.transform.position, bankGoldRoseSprite.transform.position, t );
			
			// z is forced to 1.5 below the menu's z, so the rose keeps a fixed depth whatever the
			// z of the two endpoints.
			prizeGoldRose.gameObject.transform.position = new Vector3( prizeGoldRose.transform.position.x, prizeGoldRose.transform.position.y, 
			                                                           transform.position.z + prizeGoldRoseZ );
			
			// Each frame moves the shine's z angle 1% of the way toward 1000 degrees.
			prizeGoldRoseShine.transform.eulerAngles = new Vector3( 0f, 0f, 
			                                                       Mathf.Lerp( prizeGoldRoseShine.transform.eulerAngles.z, 1000f, 0.01f ) );
			
			if (currentStateTime > prizeGoldRoseTIME )
			{
				prizeGoldRose.gameObject.SetActive( false );
				// Returning to ACTIVE hides the button group again. Clearing freshRaceStarted
				// means any later video during this visit offers 1 rose.
				SetState( STATE.ACTIVE );
				
				
				GameController.staticGC.AdsResetCanShowSolo();
				
				GameController.staticGC.AddGoldRoseCollect( videoButton.roseCountGiven );
				freshRaceStarted = false;
				
				UpdateBankText();
				
				CheckUpgradeButtonShine();
				CheckHorseButtonShine();
			}
			break;
		case STATE.ACTIVE:
			if (tempLastTime < buttonOnTime && currentStateTime >= buttonOnTime)
			{
				buttonGroup.gameObject.SetActive( true );
				
				if (GameController.DebugLog)
				Debug.Log(name + " spincost " + spinWheelObj.spinCostRoses + " roses " 
				          + GameController.staticGC.GetRedRoseCountTotal() +
				          " free spin " + spinWheelObj.HasFreeSpin());
				
				// The spin-wheel button appears when the red roses cover the current spin cost or
				// a free spin is waiting.
				if (GameController.staticGC.GetRedRoseCountTotal() >= spinWheelObj.spinCostRoses ||
					spinWheelObj.HasFreeSpin())
				{
					spinWheelButton.gameObject.SetActive(true);
				}
				else spinWheelButton.gameObject.SetActive(false);
				
				freeSpinText.gameObject.SetActive( spinWheelObj.HasFreeSpin() );
				
				// The video button is offered only outside hint modes. TurnOn runs only if the
				// button is not already active, so a button already shown keeps its rose count.
				// After a fresh race it offers CalcRoseExtras roses, otherwise 1.
				if (specialSetUpgrades == false &&
				    specialSetSpinWheel == false)
				{
					if (GameController.staticGC.AdCanShow())
					{
						if (videoButton.gameObject.activeSelf == false)
						{
							videoButton.TurnOn();
							
							if (freshRaceStarted)
							{
								videoButton.SetRoseCount( videoButton.CalcRoseExtras() );
							}
							else
							{
								videoButton.SetRoseCount( 1 );
							}
						}
					}
					else
					{
						videoButton.gameObject.SetActive(false);
					}
				}
			}
			
			// The menu follows the camera in x and y every frame and keeps its original z.
			transform.position = new Vector3( GameController.staticGC.camera2D.transform.position.x,
			                                 GameController.staticGC.camera2D.transform.position.y,
			                                 posOffset.z );
			
			break;
		}
	}
	#endregion
	
	#region buttons
	
	public override bool ProcessButtonDown( ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown )
	{
		if (GameController.DebugLog)
		Debug.Log("ProcessButtonDown " + name + " buttonIndex " + buttonIndex);
		
		// Returns true for buttons handled here and false for any other. Play and customize leave
		// the race before preparing the next screen.
		switch (buttonIndex)
		{
		case ButtonBase.BUTTONS.PLAY:
			TurnOff();
			GameController.staticGC.RaceExit();
			GameController.staticGC.PrepareRace();
			
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.CUSTOMIZE:
			TurnOff();
			GameController.staticGC.RaceExit();
			GameController.staticGC.PreparePicker();
			
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.UPGRADES:
			TurnOff();
			GameController.staticGC.upgradeMenu.TurnOn();
			GameController.staticGC.PlayButtonSound();
			return true;
		case ButtonBase.BUTTONS.SPONSORS:
			TurnOff();
			GameController.staticGC.sponsorsMenu.TurnOn();
			GameController.staticGC.PlayButtonSound();
			return true;
		// Like, rate and party each hide themselves and set a saved flag recording that they were
		// shown.
		case ButtonBase.BUTTONS.LIKE:
			likeButton.gameObject.SetActive(false);
			SaveLoadObj.savedGame.gameData.showedLikeButton = true;
			
			return true;
		case ButtonBase.BUTTONS.RATE:
			rateButton.gameObject.SetActive(false);
			SaveLoadObj.savedGame.gameData.showedRateButton = true;
			return true;
		case ButtonBase.BUTTONS.PARTY:
			partyButton.gameObject.SetActive(false);
			SaveLoadObj.savedGame.gameData.showedPartyButton = true;
			
			return true;
		case ButtonBase.BUTTONS.WATCH_VIDEO:
			GameController.staticGC.PlayButtonSound();
			// ACTIVE_WAIT is set before the ad is requested, which starts Update's 30-second
			// timeout. AdFinished then moves to ACTIVE_PRIZE.
			SetState( STATE.ACTIVE_WAIT );
			videoButton.GetAd();
			return true;
		default:
			return false;
		}
	}
	
	#endregion
}
