/*
 * Drives the animal-selection screen. It lays out one slide card per breed in a row and tracks
 * which card sits nearest the centre as the player drags the row. For that breed it shows the
 * name, power-up art and unlock count, plus either a play button or a purchase section. Awake
 * clones the power-up art slots, Start builds the cards, and TurnOn snaps the row to the saved
 * breed before UpdateHorseInfo refreshes the display. Update re-picks the centred card each frame
 * and refreshes only when it changes, while unlocks and the chosen breed are written back to
 * SaveLoadObj.savedGame.
 */
using UnityEngine;

public class BreedSelectMenu : MenuBase
{
	public SlideHorseObj slideHorseCopy;
	public SlideHorseGroup slideHorseGroup;
	public GameObject slideHorseAll;
	public GameObject playButton;
	public BuyButton buyButton;
	public GameObject buySection;
	public TextMesh descriptionText;
	public TextMesh breedNameText;
	public GameObject lockedSymbol;
	public TextMesh animalCountText;
	/// <summary>
	/// Description lines shown under the breed name for the unlocked case, the affordable locked
	/// case and the unaffordable locked case.
	/// </summary>
	static string raceDesc = "Race with this Animal!";
	static string unlockDesc = "Unlock new Animal and Power-up!";
	static string needMoneyDesc = "Get more Gold Roses to Unlock!";
	/// <summary>
	/// Slot 0 is the template set up in the scene; Awake fills slots 1 to 19 with clones of it.
	/// </summary>
	public PowerupArtObj[] powerupArtList = new PowerupArtObj[20];
	SlideHorseObj[] slideHorseList;
	/// <summary>
	/// Index of the selected card; it indexes slideHorseList and powerupArtList and is also passed
	/// as the breed type in unlock calls.
	/// </summary>
	int activeBreedIndex;
	/// <summary>
	/// Gold Rose price per card index, copied onto the cards in Start; a price of 0 marks a free
	/// breed that TurnOn and UpdateHorseInfo unlock automatically. It needs at least as many
	/// entries as horsePlayerCopy.
	/// </summary>
	int[] breedCost = {10,10,15,15,20,20,15,30,0,15,20,30,0,15,20,20,  100000,100000,100000,100000};

	/// <summary>
	/// Horizontal spacing between neighbouring cards, in world units.
	/// </summary>
	float nextHorseX = 3.0f;
	bool breedUnlocked;

	public override void Start ()
	{
		base.Start();

		// Card i sits i * 3 units to the right of this menu and one unit nearer the camera, so
		// card 4 lands at x + 12. Cards are parented to slideHorseAll so that moving the group
		// slides them all together.
		slideHorseList = new SlideHorseObj[GameController.staticGC.horsePlayerCopy.Length];
		for( int i = 0; i < slideHorseList.Length; i++)
		{
			Vector3 newPos = transform.position + new Vector3(i * nextHorseX, 0f, -1f);
			slideHorseList[i] = Instantiate( slideHorseCopy, newPos, Quaternion.identity);
			slideHorseList[i].gameObject.SetActive(true);
			slideHorseList[i].transform.parent = slideHorseAll.transform;
			slideHorseList[i].InitHorse(i);

			slideHorseList[i].cost = breedCost[i];
		}
		// Drag range for the group is the distance from the first card to the last, e.g. 20 cards
		// give 3 * 19 = 57.
		slideHorseGroup.farSizeX = nextHorseX * (slideHorseList.Length-1);
		// The clones were activated individually, so hiding the template afterwards leaves only
		// the clones visible.
		slideHorseCopy.gameObject.SetActive(false);
	}

	void Awake()
	{
		// Awake runs before Start, so the art slots exist before TurnOn or UpdateHorseInfo touch
		// them; every clone copies the template's position and parent.
		for( int i = 1; i < powerupArtList.Length; i++)
		{
			powerupArtList[i] = Instantiate( powerupArtList[0], 
			                                               powerupArtList[0].transform.position,
			                                               Quaternion.identity);
			powerupArtList[i].transform.parent = powerupArtList[0].transform.parent;
		}

		// SPECIAL ART
		Vector3 artPos = powerupArtList[0].specialArt.transform.position;
		// Each slot's placeholder special art is destroyed and replaced with the matching power-up
		// button's art at the template's art position. This relies on PowerupHudMenu.staticThis
		// already being assigned and on pbuttonSpecialArray having at most 20 entries.
		for( int i = 0; i < PowerupHudMenu.staticThis.pbuttonSpecialArray.Length; i++)
		{
			Destroy(powerupArtList[i].specialArt.gameObject);
			powerupArtList[i].specialArt = Instantiate( PowerupHudMenu.staticThis.pbuttonSpecialArray[i].specialArtObj,
			                                                       artPos,
			                                                       Quaternion.identity); 
			powerupArtList[i].specialArt.transform.parent = powerupArtList[i].transform;
		}
	}

	/// <summary>
	/// Returns the lowest price among breeds whose index is absent from breedTypeUnlocked, starting
	/// from 10000. If nothing locked costs less than that, it returns 10000, e.g. when every breed
	/// is unlocked or only the 100000 entries remain.
	/// </summary>
	public int FindLowestCost()
	{
		int lowest = 10000;
		int lowestindex = -1;
		for( int i = 0; i < breedCost.Length; i++)
		{
			bool found = false;
			for( int j = 0; j < SaveLoadObj.savedGame.gameData.breedTypeUnlocked.Length; j++)
			{
				if( i == SaveLoadObj.savedGame.gameData.breedTypeUnlocked[j])
				{
					found = true;
				}
			}
			if( found == false)
			{
				if( breedCost[i] < lowest)
				{
					lowest = breedCost[i];
					lowestindex = i;
				}
			}
		}
		if( GameController.DebugLog) Debug.Log( name +" FindLowestCost " + lowest );
		return lowest;
	}

	public override void TurnOn ()
	{
		base.TurnOn();

		gameObject.SetActive(true);
		SetState( STATE.ACTIVE);

		// Hides the current race track, if there is one, while the menu is up.
		if( GameController.staticGC.RaceTrackCurrent() != null)
			GameController.staticGC.RaceTrackCurrent().gameObject.SetActive(false);

		buySection.gameObject.SetActive(false);
		// Starts from the breed saved on the first horse, so the menu opens on the last chosen
		// animal.
		if( activeBreedIndex != SaveLoadObj.savedGame.horses[0].breedType)
		{
			activeBreedIndex = SaveLoadObj.savedGame.horses[0].breedType;
		}
		// Offsets the group by the active card's spacing plus 0.3; index 4 gives -4 * 3 - 0.3 =
		// -12.3.
		slideHorseGroup.SnapDeltaTouchPos( new Vector2( -activeBreedIndex * nextHorseX - 0.3f, 0f));

		if( GameController.DebugLog) Debug.Log( " TurnOn MENU " + name + " active breed " + activeBreedIndex);
		// Every card priced 0 is passed to AddBreedTypeUnlocked each time the menu opens.
		for( int i = 0; i < slideHorseList.Length; i++)
		{
			if( slideHorseList[i].cost == 0)
			{
				SaveLoadObj.savedGame.gameData.AddBreedTypeUnlocked(i);
			}
		}
		UpdateHorseInfo();
	}

	/// <summary>
	/// Shows this index's art slot and squeezes the name horizontally to
	/// PowerupButton.longNameScale once it reaches longNameLength characters.
	/// </summary>
	void SetPowerupArt( int index, bool available)
	{
		powerupArtList[index].gameObject.SetActive(true);
		powerupArtList[index].nameText.text = PowerupHudMenu.powerupSpecialNames[index];

		if( powerupArtList[index].nameText.text.Length >= PowerupButton.longNameLength)
		{
			powerupArtList[index].nameText.transform.localScale = new Vector3( PowerupButton.longNameScale, 1f, 1f);
		}
	
	}

	/// <summary>
	/// Rebuilds everything shown for the active card; TurnOn, Update (when the centred card
	/// changes) and ProcessBreedPurchase all call it.
	/// </summary>
	void UpdateHorseInfo()
	{
		int horseTypeCount = slideHorseList.Length;
		int animalUnlockedCounter = 0;

		// Hide every art slot so that only the active breed's slot is visible afterwards.
		for( int i = 0; i < powerupArtList.Length; i++)
		{
			powerupArtList[i].gameObject.SetActive(false);
		}

		breedNameText.text = GameController.breedNames[ (int)slideHorseList[activeBreedIndex].breedType];
		breedUnlocked = false;
		int j_index = -1;
		// Entries of 0 or above count as unlocked animals, so negative entries act as empty slots;
		// the same pass checks whether the active card's breed type is in the list.
		for( int j = 0; j < SaveLoadObj.savedGame.gameData.breedTypeUnlocked.Length; j++)
		{
			if( SaveLoadObj.savedGame.gameData.breedTypeUnlocked[j] >= 0)
			{
				animalUnlockedCounter++;
			}

			if( (int)slideHorseList[activeBreedIndex].breedType == SaveLoadObj.savedGame.gameData.breedTypeUnlocked[j])
			{
				breedUnlocked = true;
			}
		}

		// check for free race type
		if( breedUnlocked == false && slideHorseList[activeBreedIndex].cost == 0)
		{
			// A free card that is not yet in the list is treated as unlocked and added now.
			breedUnlocked = true;
			SaveLoadObj.savedGame.gameData.AddBreedTypeUnlocked( activeBreedIndex);
		}

		// Resetting the lock symbol to 1.2 makes it pop; Update then eases it back to 1.
		float defaultScale = 1.2f;
		lockedSymbol.gameObject.transform.localScale = new Vector3( defaultScale,defaultScale,1f);

		// The click plays on every refresh, so it ticks as each new card reaches the centre.
		GameController.staticGC.PlayAudioClip( GameController.staticGC.audioWheelClick);
		if( breedUnlocked)
		{
			playButton.gameObject.SetActive( true);
			buySection.gameObject.SetActive( false);
			descriptionText.text = raceDesc;
			SetPowerupArt( activeBreedIndex, true);
			// Only an unlocked breed becomes the saved selection; scrolling past locked cards
			// leaves the saved breed unchanged.
			SaveLoadObj.savedGame.horses[0].breedType = activeBreedIndex;
		}
		else
		{
			playButton.gameObject.SetActive( false);
			buySection.gameObject.SetActive( true);
			// Affordability compares the total Gold Roses with the card's price; 12 roses against
			// a price of 15 disables the buy button and shows the need-more text.
			buyButton.SetCost( slideHorseList[activeBreedIndex].cost);
			SetPowerupArt( activeBreedIndex, true);
			if( GameController.staticGC.GetGoldRoseCountTotal() < slideHorseList[activeBreedIndex].cost)
			{
				buyButton.SetAvailable( false);
				descriptionText.text = needMoneyDesc;
			}
			else
			{
				buyButton.SetAvailable( true);
				descriptionText.text = unlockDesc;
			}
		}

		// Shows, for example, "5/20" for five non-negative list entries and twenty cards.
		animalCountText.text = animalUnlockedCounter + "/" + horseTypeCount;
	}

	public override void Update ()
	{
		base.Update();

		// ProcessButtonDown reads this timer to decide whether presses are accepted.
		currentStateTime += Time.deltaTime;

		if( currentState == STATE.ACTIVE)
		{
			// Eases the lock symbol 20% of the way back to 1 each frame, so 1.2 becomes 1.16 and
			// then 1.128.
			float tempScale = Mathf.Lerp( lockedSymbol.gameObject.transform.localScale.x, 1f, 0.2f);
			lockedSymbol.gameObject.transform.localScale = new Vector3( tempScale,tempScale,1f);

			// A card counts as centred when its world x lies strictly between -1 and 1; if several
			// qualify, the highest index wins.
			int currentActive = activeBreedIndex;
			float widthBuffer = 1f;
			for( int i = 0; i < slideHorseList.Length; i++)
			{
				if( slideHorseList[i].transform.position.x > -widthBuffer)
				{
					if( slideHorseList[i].transform.position.x < widthBuffer)
					{
						activeBreedIndex = i;
					}
				}
			}
			if( currentActive != activeBreedIndex)
			{
				UpdateHorseInfo();
			}

			// While the active card is more than 0.1 from x = 0, the group drifts toward it at 0.5
			// units per second, so the row settles on a card.
			float centerBuffer = 0.1f;
			float continiousSpeed = 0.5f;
			if( slideHorseList[activeBreedIndex].transform.position.x < -centerBuffer)
			{
				slideHorseGroup.SetDeltaTouchPos( new Vector2( continiousSpeed * Time.deltaTime, 0f));
			}
			else if( slideHorseList[activeBreedIndex].transform.position.x > centerBuffer)
			{
				slideHorseGroup.SetDeltaTouchPos( new Vector2( -continiousSpeed * Time.deltaTime, 0f));
			}
		}

	}

	/// <summary>
	/// Checks the balance again before spending roses and unlocking. The display refreshes either
	/// way, so a successful purchase swaps the buy section for the play button.
	/// </summary>
	void ProcessBreedPurchase()
	{
		if( GameController.staticGC.GetGoldRoseCountTotal() >= slideHorseList[activeBreedIndex].cost)
		{
			GameController.staticGC.UseGoldRoses( slideHorseList[activeBreedIndex].cost);
			SaveLoadObj.savedGame.gameData.AddBreedTypeUnlocked( activeBreedIndex);
		}

		UpdateHorseInfo();
	}

	public override bool ProcessButtonDown( ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		// Presses are ignored unless the menu is active and currentStateTime is above 0.01
		// seconds.
		if( currentState == STATE.ACTIVE && currentStateTime > 0.01f)
		{
			switch( buttonIndex)
			{
				case ButtonBase.BUTTONS.PLAY:
					GameController.staticGC.PlayButtonSound();
					SetState( STATE.OFF);
					// The chosen breed is saved before the race is prepared.
					SaveLoadObj.savedGame.horses[0].breedType = activeBreedIndex;
					GameController.staticGC.PrepareRace();
					// Returning true marks the press as handled, which lets ButtonBase toss roses
					// and pulse the button.
					return true;
				case ButtonBase.BUTTONS.BUY_BREED:
					// The purchase is logged and the whip plays before funds are checked, so both
					// happen even when the purchase fails; progress is saved afterwards.
					GameController.staticGC.LogAnimalPurchasedEvent( breedNameText.text);
					GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioWhip);
					ProcessBreedPurchase();
					GameController.staticGC.SaveGameProgress();
					return true;
			}
		}
		// Any other button is reported as unhandled.
		return false;
	}

		
}
