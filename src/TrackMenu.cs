/*
 * Menu for picking the party-mode track. Each TurnOn numbers the buttons by array position,
 * applies the unlock-all purchase and moves the highlight frame to the current party track.
 * Choosing an unlocked track, or Back, closes the menu and prepares a race. Ad unlocks arrive
 * through AdFinished, which reads the static VideoButtonBase.lastUsedButton to find the track to
 * unlock and select.
 */
using UnityEngine;

public class TrackMenu : MenuBase {

	public GameObject unlockButton;
	public GameObject activeFrame;

	public TrackButton[] trackButtons = new TrackButton[2];

	public override void Start () {
		base.Start();

		for(int i = 0; i < trackButtons.Length; i++){
			trackButtons[i].trackIndex = i;
			if(trackButtons[i].videoButtonParty != null){
				// Links each ad button back to its track button so AdFinished can reach it through
				// parentButton.
				trackButtons[i].videoButtonParty.parentButton = trackButtons[i];
			}
		}
		UpdateActiveFrame(0);
	}

	public override void TurnOn () {
		base.TurnOn();

		GameController.staticGC.InitCameraZoomMenus();

		for(int i = 0; i < trackButtons.Length; i++){
			trackButtons[i].trackIndex = i;
			trackButtons[i].TurnOn();
		}

		Purchaser.staticThis.CheckOwnsPartyMode();

		if(UnlockAllTracksMenu.purchasedUnlockAll){
			for(int i = 0; i < trackButtons.Length; i++){
				trackButtons[i].SetUnlock(true);
			}
			unlockButton.gameObject.SetActive(false);
		}
		else{
			unlockButton.gameObject.SetActive(true);
		}

		UpdateActiveFrame(GameController.staticGC.raceTrackPartyIndex);

		// Clears the record so AdFinished only acts on an ad started from this visit.
		VideoButtonBase.lastUsedButton = null;
	}

	void UpdateActiveFrame (int newIndex) {
		// newIndex must be a valid index into trackButtons, including the stored
		// raceTrackPartyIndex.
		activeFrame.transform.position = trackButtons[newIndex].transform.position;
	}
	
	public override void AdFinished () {
		if(GameController.DebugLog) Debug.Log(name + " AdFinished VideoButtonBase.lastUsedButton " + VideoButtonBase.lastUsedButton);
		// Does nothing if the menu is hidden or no ad button was recorded.
		if(this.gameObject.activeSelf && VideoButtonBase.lastUsedButton != null){
			VideoButtonBase.lastUsedButton.parentButton.FinishUnlock();
			GameController.staticGC.SetTrackParty(VideoButtonBase.lastUsedButton.trackIndex);
			UpdateActiveFrame(VideoButtonBase.lastUsedButton.trackIndex);
			VideoButtonBase.lastUsedButton = null;
		}
	}
	
	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown) {
		TrackButton checkTrackButton = buttonDown.GetComponent<TrackButton>();
		if(checkTrackButton != null && checkTrackButton.unlocked){
			GameController.staticGC.SetTrackParty(checkTrackButton.trackIndex);
			UpdateActiveFrame(checkTrackButton.trackIndex);
			
			TurnOff();
			GameController.staticGC.PlayButtonSound();
			GameController.staticGC.PrepareRace();
		}

		// Back closes the menu and prepares a race the same way, without changing the track.
		switch (buttonIndex) {
		case ButtonBase.BUTTONS.BACK_MENU:
			TurnOff();
			GameController.staticGC.PlayButtonSound();
			GameController.staticGC.PrepareRace();
			return true;
		}

		return false;
	}
}
