/*
 * A track selection button that is either unlocked (opaque) or locked (half transparent, with its
 * video-ad button turned on). A button with no ad button is unlocked at Start. Pressing a locked
 * button requests an ad, and FinishUnlock, run after the ad, hides the ad button, resets party ad
 * availability and unlocks the track.
 */
using UnityEngine;

public class TrackButton : ButtonBase {
	public VideoButtonParty videoButtonParty;
	public GameObject backObj;
	public int trackIndex = 0;
	public bool unlocked = false;

	enum STATES : int {
		WAITING = 0,
		UNLOCKED
	};

	private STATES currentState = STATES.WAITING;
	private float currentStateTimer = 0.0f;

	public override void Start () {
		base.Start();

		if(videoButtonParty == null){
			unlocked = true;
		}
		else{
			// Passes the index on so the ad button can report which track it unlocks.
			videoButtonParty.trackIndex = trackIndex;
		}
		SetUnlock(unlocked);
	}

	void SetState(STATES newState) {
		currentState = newState;
		currentStateTimer = 0.0f;
		
		switch (currentState) {
		case STATES.WAITING:
			break;
		case STATES.UNLOCKED:
			FinishUnlock();
			break;
		}
	}

	public void TurnOn () {
		if(videoButtonParty != null && unlocked == false){
			videoButtonParty.TurnOn();
		}
	}

	public void SetUnlock (bool toggle) {
		unlocked = toggle;
		if(unlocked){
			gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			if(videoButtonParty != null){
				videoButtonParty.gameObject.SetActive(false);
			}
		}
		else{
			if(videoButtonParty != null){
				videoButtonParty.TurnOn();
			}
			gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		}
	}

	public override void Update () {
		currentStateTimer += Time.deltaTime;
	}

	public override void FinishUnlock () {
		if(GameController.DebugLog) Debug.Log(name + " finish Unlock");

		if(videoButtonParty != null){
			videoButtonParty.gameObject.SetActive(false);
		}
		GameController.staticGC.AdsResetCanShowParty();
		SetUnlock(true);
	}
	
	public override void ActivateButton () {
		GameController.staticGC.PlayButtonSound();
		// The ad is requested only while the ad button is visible, and unlocking hides it, so
		// unlocked tracks skip this.
		if(unlocked == false && videoButtonParty != null && videoButtonParty.gameObject.activeSelf){
			videoButtonParty.GetAd();
		}

		base.ActivateButton();
	}
}
