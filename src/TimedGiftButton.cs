/*
 * A button counting down to the next free gift from a saved timestamp. In the waiting state it
 * checks the time every frame and switches to ready, swapping art and text, once the current time
 * reaches the saved time. GetGift marks the award under way and tells the parent menu.
 * ActivateNewWaitTime stores a time 360 minutes ahead and saves progress. lastUsedButton is static
 * and shared by all gift buttons.
 */
using UnityEngine;

public class TimedGiftButton : ButtonBase {
	
	public GameObject backArt;
	public TextMesh leftExtraMessage;
	public GameObject extraArtObj;
	
	public ButtonBase parentButton;
	
	public HourTextGroup hourTextGroup;
	
	/// <summary>
	/// 360 minutes is six hours between gifts.
	/// </summary>
	int freeGiftWaitMinutes = 360;
	
	public enum GIFT_STATE {
		WAITING,
		READY,
		FINISHED_AWARD,
		AWARDING,
	}
	GIFT_STATE giftState;
	float giftStateTimer;
	
	const string getRoseStr = "GET";
	
	public static TimedGiftButton lastUsedButton = null;
	
	public void ActivateNewWaitTime(){
		SaveLoadObj.savedGame.gameData.nextFreeGiftTime = SaveLoadObj.FindFutureTime(freeGiftWaitMinutes);
		GameController.staticGC.SaveGameProgress();
		if(GameController.DebugLog) Debug.Log (this.name+" ActivateNewWaitTime "+SaveLoadObj.savedGame.gameData.nextFreeGiftTime);
	}
	
	/// <summary>
	/// AWARDING has no case here, so only the state and its timer change and the art stays as it
	/// was.
	/// </summary>
	private void SetGiftState(GIFT_STATE newState){
		giftState = newState;
		giftStateTimer = 0.0f;
		switch(giftState){
		case GIFT_STATE.WAITING:
			backArt.gameObject.SetActive(false);
			shineLight.gameObject.SetActive(false);
			extraArtObj.gameObject.SetActive(false);
			
			leftExtraMessage.gameObject.SetActive(true);
			hourTextGroup.gameObject.SetActive(true);
			leftExtraMessage.text = "NEXT GIFT IN";
			
			break;
		case GIFT_STATE.READY:
			backArt.gameObject.SetActive(true);
			shineLight.gameObject.SetActive(true);
			extraArtObj.gameObject.SetActive(true);
			
			leftExtraMessage.gameObject.SetActive(true);
			hourTextGroup.gameObject.SetActive(false);
			leftExtraMessage.text = "FREE GIFT!";
			
			break;
		case GIFT_STATE.FINISHED_AWARD:
			lastUsedButton = null;
			break;
		}
	}
	
	public long GetTimeLeft(){
		long currentTime = SaveLoadObj.FindTime();
		return SaveLoadObj.savedGame.gameData.nextFreeGiftTime - currentTime;
	}
	
	private void CheckWaitTime(){
		long currentTime = SaveLoadObj.FindTime();
		// Reaching the saved time exactly counts as ready, and the countdown shows 0.
		if(currentTime >= SaveLoadObj.savedGame.gameData.nextFreeGiftTime){
			hourTextGroup.UpdateTimeDifference(0);
			SetGiftState(GIFT_STATE.READY);
		}else{
			hourTextGroup.UpdateTimeDifference(SaveLoadObj.savedGame.gameData.nextFreeGiftTime - currentTime);
		}
	}
	
	public void TurnOn(){
		// The shared reference is cleared only when it points at this button.
		if(this == lastUsedButton){
			lastUsedButton = null;
		}
		gameObject.SetActive(true);
		extraArtObj.gameObject.SetActive(true);
		SetGiftState(GIFT_STATE.WAITING);
		
		CheckWaitTime();
	}
	
	public override void Start () {
		base.Start ();
	}
	
	public bool GiftReady(){
		return giftState == GIFT_STATE.READY;
	}
	
	public void GetGift(){
		if(GameController.DebugLog) Debug.Log (this.name+" GetGift");
		SetGiftState(GIFT_STATE.AWARDING);
		parentMenu.GiftFinished();
		lastUsedButton = null;
	}
	
	public override void Update () {
		base.Update ();
		giftStateTimer += Time.deltaTime;
		
		// Only the waiting state polls the clock; ready stays set until TurnOn or GetGift changes
		// it.
		switch(giftState){
		case GIFT_STATE.WAITING:
			CheckWaitTime();
			break;
		}
	}
}
