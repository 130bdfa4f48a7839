/*
 * Training menu that counts down the remaining training time while active and starts a race when
 * Play is pressed. Entering ACTIVE resets the text group's rotation, and PrepareTraining and
 * PrepareRace switch the menu OFF before handing control to the game controller.
 */
using UnityEngine;

public class TrainingMenu : MenuBase {

	public ButtonBase playButton;
	public ButtonBase restartButtonActive;

	public GameObject trainingGroupText;
	public SecondsTimeText pickTimeText;
	private float turnAngle;
	private bool turnAngleFlipped;
	private float turnAngleTimer;
	private static float turnAngleTime = 4.5f;

	public override void Start () {
		base.Start();

		playButton.parentMenu = this;
	}

	public override void SetState (STATE newState) {
		base.SetState(newState);

		switch (currentState) {
		case STATE.ACTIVE:
			turnAngleTimer = 0.0f;
			turnAngleFlipped = false;
			turnAngle = 0.0f;
			trainingGroupText.transform.eulerAngles = new Vector3(0.0f, 0.0f, turnAngle);
			break;
		case STATE.OFF:
			break;
		}
	}

	public void ResetMenu () {
		SetState(STATE.ACTIVE);
	}

	public void PrepareTraining () {
		SetState(STATE.OFF);
		GameController.staticGC.PrepareTraining();
	}

	public void PrepareRace () {
		SetState(STATE.OFF);
		GameController.staticGC.PrepareRace();
	}

	void Update () {
		currentStateTime += Time.deltaTime;
		
		switch (currentState) {
		case STATE.ACTIVE:
			// Shows trainingMaxTime minus the time spent in this state.
			pickTimeText.PrepTimeForDraw(GameController.trainingMaxTime - currentStateTime);
			break;
		}
	}

	public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown) {
		// Presses are ignored until just over 0.01 seconds after the last state change.
		if(currentState == STATE.ACTIVE && currentStateTime > 0.01f){
			switch (buttonIndex) {
			case ButtonBase.BUTTONS.PLAY:
				PrepareRace();
				GameController.staticGC.PlayButtonSound();
				return true;
			case ButtonBase.BUTTONS.RESTART:
				break;
			}
		}
		
		return false;
	}
}
