/*
 * Gates a party race behind a free-race timer or a watched video ad. TurnOn shows the options,
 * video and countdown groups with the play button hidden; while ACTIVE, Update polls the saved
 * free-race time once a second and switches to ACTIVE_PRIZE, revealing the play button, once it
 * passes. A finished ad reaches the same prize state through ACTIVE_WAIT, and PLAY then starts the
 * race countdown.
 */
using UnityEngine;

public class PartyPayMenu : MenuBase
{
	public GameObject videoGroup;
	public VideoButtonBase videoButton;

	public ButtonBase playButton;

	public GameObject optionsGroup;
	public HourTextGroup hourTextGroup;

	/// <summary>
	/// Spaces the saved-time checks in Update to once per waitTimeMax seconds instead of every
	/// frame.
	/// </summary>
	float waitTimer = 0f;
	float waitTimeMax = 1f;

	int freeRaceWaitMinutes = 2;

	public void ActivateNewWaitTime ()
	{
		SaveLoadObj.savedGame.gameData.nextFreeRaceTime = SaveLoadObj.FindFutureTime (freeRaceWaitMinutes);
		GameController.staticGC.SaveGameProgress ();
		if (GameController.DebugLog)
			Debug.Log (name+" ActivateNewWaitTime "+SaveLoadObj.savedGame.gameData.nextFreeRaceTime);
	}

	public void CheckActivateNewWaitTime ()
	{
		// A saved time of 0 means no countdown is pending, so a new one starts only when free
		// races are used up and none is already running.
		if (SaveLoadObj.savedGame.gameData.HasFreeRaces () == false && SaveLoadObj.savedGame.gameData.nextFreeRaceTime == 0)
		{
			ActivateNewWaitTime ();
		}
	}

	public override void SetState (MenuBase.STATE newState)
	{
		base.SetState (newState);

		switch (newState)
		{
			case MenuBase.STATE.ACTIVE_PRIZE:
				optionsGroup.gameObject.SetActive (false);
				playButton.gameObject.SetActive (true);
				break;
		}
	}

	public override void TurnOn ()
	{
		base.TurnOn ();

		GameController.staticGC.InitCameraZoomMenus ();

		optionsGroup.gameObject.SetActive (true);

		videoGroup.gameObject.SetActive (true);
		videoButton.TurnOn ();
		hourTextGroup.gameObject.SetActive (true);
		playButton.gameObject.SetActive (false);


		// Cleared so AdFinished reacts only to a video button pressed after this menu opened.
		VideoButtonBase.lastUsedButton = null;
	}

	public bool AutoSkipPrepare ()
	{
		long curTime = SaveLoadObj.FindTime ();
		if (GameController.DebugLog)
			Debug.Log (name+" AutoSkipPrepare, now sec: "+curTime+" freetime: "+SaveLoadObj.savedGame.gameData.nextFreeRaceTime);
		// Only an armed timer that has expired resets the free races and saves, telling the caller
		// to skip the menu and race.
		if (SaveLoadObj.savedGame.gameData.nextFreeRaceTime > 0 && curTime >= SaveLoadObj.savedGame.gameData.nextFreeRaceTime)
		{
			SaveLoadObj.savedGame.gameData.ResetFreeRaces ();
			GameController.staticGC.SaveGameProgress ();

			//skip everything, just race
			return true;
		}
		return false;
	}

	public override void AdFinished ()
	{
		if (GameController.DebugLog)
			Debug.Log (name+" AdFinished VideoButtonBase.lastUsedButton "+VideoButtonBase.lastUsedButton);
		if (gameObject.activeSelf && VideoButtonBase.lastUsedButton != null)
		{
			videoGroup.gameObject.SetActive (false);

			SetState (MenuBase.STATE.ACTIVE_WAIT);
			VideoButtonBase.lastUsedButton = null;
		}
	}

	void CheckWaitTime ()
	{
		long curTime = SaveLoadObj.FindTime ();
		if (curTime >= SaveLoadObj.savedGame.gameData.nextFreeRaceTime)
		{
			hourTextGroup.UpdateTimeDifference (0);
			SetState (MenuBase.STATE.ACTIVE_PRIZE);
		}
		else
		{
			// Shows the remaining difference between nextFreeRaceTime and the current FindTime
			// value.
			hourTextGroup.UpdateTimeDifference (SaveLoadObj.savedGame.gameData.nextFreeRaceTime - curTime);
		}
	}

	public override void Update ()
	{
		base.Update ();

		float oldTime = currentStateTime;

		currentStateTime += Time.deltaTime;

		waitTimer += Time.deltaTime;
		switch (currentState)
		{
			case MenuBase.STATE.ACTIVE:
				//just sit here
				if (waitTimer > waitTimeMax)
				{
					waitTimer = 0f;
					CheckWaitTime ();
				}
				break;

			// ACTIVE_WAIT lasts one frame: it pins the menu to the camera at depth -6, then moves
			// to ACTIVE_PRIZE.
			case MenuBase.STATE.ACTIVE_WAIT:
				//stay here
				transform.position = new Vector3 (GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, -6f);

				SetState (MenuBase.STATE.ACTIVE_PRIZE);
				break;
		}
	}

	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		base.ProcessButtonDown (buttonIndex, buttonDown);
		if (GameController.DebugLog)
			Debug.Log (name + "process button down " + buttonIndex);
		switch (buttonIndex)
		{
			case ButtonBase.BUTTONS.WATCH_VIDEO:
				GameController.staticGC.PlayButtonSound ();
				videoButton.GetAd ();
				return true;

			case ButtonBase.BUTTONS.PLAY:
				// While an ad is showing the press is ignored but still reported as handled.
				if (AdThing.staticThis.AdIsShowing () == false)
				{
					GameController.staticGC.PlayButtonSound ();
					TurnOff ();

					GameController.staticGC.RaceCountdownAfterPartyPay ();
				}
				return true;
		}
		return false;
	}
}
