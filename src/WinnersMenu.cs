/*
 * Shows the race result in four side-by-side columns. Start clones each template object into
 * columns 1–3, and the template itself serves as column 0. ProcessWinners then fills column o from
 * players[o] with the name, horse, silks, finish time and win count, or shows placeholders when
 * the slot is null. The button group stays hidden after TurnOn until the menu has been active for
 * buttonWaitTime. Play and Customize hand control back to GameController.
 */
using UnityEngine;

public class WinnersMenu : MenuBase {
	/// <summary>
	/// Seconds after entering ACTIVE before the play/customize buttons appear.
	/// </summary>
	private static float buttonWaitTime = 1;
	
	public MainMenu mainMenu;
	public GameObject textNameWinner;
	public GameObject textPlaceWinner;
	public GameObject textNameHorse;
	public GameObject silkBackCopy;
	public GameObject nameBackCopy;
	public GameObject silkFrontCopy;
	public WinsCounter winsCounterCopy;
	public SecondsTimeText finishTimeCopy;
	
	/// <summary>
	/// Index 0 of each array is the scene template; indices 1–3 are clones made in Start.
	/// </summary>
	private GameObject[] winnerNames = new GameObject[4];
	private GameObject[] placeTexts = new GameObject[4];
	private GameObject[] horseNames = new GameObject[4];
	private GameObject[] silkBacks = new GameObject[4];
	private GameObject[] nameBacks = new GameObject[4];
	private GameObject[] silkFronts = new GameObject[4];
	private WinsCounter[] winsCounters = new WinsCounter[4];
	private SecondsTimeText[] finishTimes = new SecondsTimeText[4];
	
	public ButtonBase playButton;
	
	public GameObject buttonGroup;

	public override void Start () {
		base.Start();
		
		// Subtracting a negative offset moves each copy 2.5 units to the right, e.g. a template at
		// x = 0 gives columns at 0, 2.5, 5 and 7.5.
		float horizOffset = -2.5f;

		Vector3 pos = textNameWinner.transform.position;
		for (int o = 1; o < winnerNames.Length; o++) {
			pos.x -= horizOffset;
			winnerNames[o] = Instantiate(textNameWinner, pos, this.transform.rotation);
			winnerNames[o].transform.parent = textNameWinner.transform.parent;
		}
		winnerNames[0] = textNameWinner;
		
		// horse names
		pos = textNameHorse.transform.position;
		for (int o = 1; o < horseNames.Length; o++) {
			pos.x -= horizOffset;
			horseNames[o] = Instantiate(textNameHorse, pos, this.transform.rotation);
			horseNames[o].transform.parent = textNameHorse.transform.parent;
		}
		horseNames[0] = textNameHorse;
		
		// Name Backs - for both name and horsename
		pos = nameBackCopy.transform.position;
		for (int o = 1; o < nameBacks.Length; o++) {
			pos.x -= horizOffset;
			nameBacks[o] = Instantiate(nameBackCopy, pos, this.transform.rotation);
			nameBacks[o].transform.parent = nameBackCopy.transform.parent;
		}
		nameBacks[0] = nameBackCopy;
		
		// rose wins
		pos = winsCounterCopy.transform.position;
		for (int o = 1; o < winsCounters.Length; o++) {
			pos.x -= horizOffset;
			winsCounters[o] = Instantiate(winsCounterCopy, pos, this.transform.rotation);
			winsCounters[o].transform.parent = winsCounterCopy.transform.parent;
		}
		winsCounters[0] = winsCounterCopy;
		
		// place texts (1st, 2nd, etc)
		pos = textPlaceWinner.transform.position;
		for (int o = 1; o < placeTexts.Length; o++) {
			pos.x -= horizOffset;
			placeTexts[o] = Instantiate(textPlaceWinner, pos, this.transform.rotation);
			placeTexts[o].transform.parent = textPlaceWinner.transform.parent;
		}
		placeTexts[0] = textPlaceWinner;
		
		// silk
		pos = silkBackCopy.transform.position;
		for (int o = 1; o < silkBacks.Length; o++) {
			pos.x -= horizOffset;
			silkBacks[o] = Instantiate(silkBackCopy, pos, this.transform.rotation);
			silkBacks[o].transform.parent = silkBackCopy.transform.parent;
			
			// Silk fronts are cloned at the same positions as their backs; SetSilks later replaces
			// them.
			silkFronts[o] = Instantiate(silkFrontCopy, pos, this.transform.rotation);
			silkFronts[o].transform.parent = silkFrontCopy.transform.parent;
		}
		silkBacks[0] = silkBackCopy;
		silkFronts[0] = silkFrontCopy;
		
		// times
		pos = finishTimeCopy.transform.position;
		for (int o = 1; o < finishTimes.Length; o++) {
			pos.x -= horizOffset;
			finishTimes[o] = Instantiate(finishTimeCopy, pos, this.transform.rotation);
			finishTimes[o].transform.parent = finishTimeCopy.transform.parent;
		}
		finishTimes[0] = finishTimeCopy;
		
		
		// Must run after the placeTexts array is filled above.
		SetPlaceTexts();
		playButton.parentMenu = this;
	}
	
	public override void SetState (STATE newState) {
		base.SetState(newState);
	}
	
	private void SetPlaceTexts() {
		for (int o = 0; o < placeTexts.Length; o++) {
			placeTexts[o].gameObject.SetActive(true);
			string placeStr = "";
			switch (o) {
			case 0 : 
				placeStr = "1st ";
				break;
			case 1 : 
				placeStr = "2nd ";
				break;
			case 2 : 
				placeStr = "3rd ";
				break;
			case 3 : 
				placeStr = "4th ";
				break;
			}
			placeTexts[o].gameObject.GetComponent<TextMesh>().text = placeStr;
		}
	}
	
	// Display winners
	public void ProcessWinners(HorsePlayer[] players) {
		for (int o = 0; o < players.Length; o++) {
			HorsePlayer thisPlayer = players[o];
			if (thisPlayer != null) {
				// Column o always shows players[o], so the order of the array decides the
				// left-to-right order.
				SetNamePlace(o, players[o]);
				SetNameHorse(o, players[o]);
				SetSilks(o, players[o]);

				if (thisPlayer.didNotFinish == false) {
					// Finish times come from the player's finishing place; players who did not
					// finish get no time and no place label.
					finishTimes[o].PrepTimeForDraw(GameController.playersWinTimes[thisPlayer.winPlace]);
					placeTexts[o].gameObject.SetActive(true);
				}
				else {
					finishTimes[o].PrepNoTimeForDraw();
					placeTexts[o].gameObject.SetActive(false);
				}
				winsCounters[o].gameObject.SetActive(true);
				// Win totals are looked up by player number, not by column.
				winsCounters[o].SetWinCount(GameController.staticGC.winsIntList[thisPlayer.playerNum]);
			}
			else {
				placeTexts[o].gameObject.SetActive(false);
				winnerNames[o].gameObject.GetComponent<TextMesh>().text = " -- ";
				horseNames[o].gameObject.GetComponent<TextMesh>().text = " -- ";
				silkBacks[o].gameObject.SetActive(false);
				silkFronts[o].gameObject.SetActive(false);
				winsCounters[o].gameObject.SetActive(false);
				finishTimes[o].PrepNoTimeForDraw();
			}
		}
		
		// Toss roses out over names
		MenuBase.TossRoses(winnerNames[0].transform.position);
		MenuBase.TossRoses(horseNames[0].transform.position);
	}
	
	public void SetNamePlace(int index, HorsePlayer player) {
		winnerNames[index].gameObject.GetComponent<TextMesh>().text = player.playerName;
	}
	
	public void SetNameHorse(int index, HorsePlayer player) {
		horseNames[index].gameObject.GetComponent<TextMesh>().text = player.horseName;
	}
	public void SetSilks(int index, HorsePlayer player) {
		silkBacks[index].gameObject.SetActive(true);
		silkFronts[index].gameObject.SetActive(true);
		
		silkBacks[index].gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkBackColor(player.playerNum);
		
		// Any existing front, including the clone or template set up in Start, is destroyed and
		// replaced with the front object for this player's number.
		if (silkFronts[index] != null) {
			Destroy(silkFronts[index].gameObject);
			silkFronts[index] = null;
		}
		
		// Placed at the back's position with z shifted by −0.01, so the two layers don't share a
		// depth.
		silkFronts[index] = Instantiate(PickerMenu.GetSilkFrontObject(player.playerNum), silkBacks[index].transform.position + new Vector3(0, 0, -0.01f), Quaternion.identity);
		silkFronts[index].gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkFrontColor(player.playerNum);
		
		silkFronts[index].transform.localScale = silkBacks[index].transform.localScale;
		silkFronts[index].gameObject.SetActive(true);
		silkFronts[index].gameObject.transform.parent = silkBacks[index].gameObject.transform.parent;

		// Both layers get the same fixed 90° z rotation after the front is parented.
		silkBacks[index].gameObject.transform.eulerAngles = new Vector3(0, 0, 90);
		silkFronts[index].gameObject.transform.eulerAngles = new Vector3(0, 0, 90);
	}
	
	public override void TurnOn () {
		base.TurnOn();
		// Hidden here; Update shows it again once the ACTIVE state has lasted longer than
		// buttonWaitTime.
		buttonGroup.gameObject.SetActive(false);
	}

	void Update () {
		currentStateTime += Time.deltaTime;
		switch (currentState) {
		case STATE.ACTIVE :
			// The activeSelf check makes this fire only once per showing.
			if ((currentStateTime > buttonWaitTime) && (buttonGroup.gameObject.activeSelf == false)) {
				buttonGroup.gameObject.SetActive(true);
			}
			break;
		}
	}
	
	public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown) {
		switch (buttonIndex) {
		// Both buttons close this menu and play the button sound; returning true marks the press
		// as handled, and any other button returns false.
		case ButtonBase.BUTTONS.PLAY:
			TurnOff();
			GameController.staticGC.PlayButtonSound();
			GameController.staticGC.PrepareRace();
			return true;
		case ButtonBase.BUTTONS.CUSTOMIZE:
			TurnOff();
			GameController.staticGC.PlayButtonSound();
			GameController.staticGC.PreparePicker();
			return true;
		}
		return false;
	}
}
