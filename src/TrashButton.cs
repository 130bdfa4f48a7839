/*
 * Hold-to-confirm button. A press enters BUTTON_DOWN, which shows the confirmation text and grows
 * the button by up to 10%. Holding past buttonHoldTime plays a sound, activates the button and
 * hides it, while an earlier release returns to WAIT. Every exit from BUTTON_DOWN restores the
 * base scale and hides the text.
 */
using UnityEngine;

public class TrashButton : ButtonBase {
	public enum STATE : int {
		INIT=0,
		WAIT,
		BUTTON_DOWN,
		BUTTON_UP
	};
	
	public STATE currentState;
	public float currentStateTime;
	public TextMesh trashRealText;
	public bool setPlayerNum = true;
	public static float buttonHoldTime = 1.5f;

	public override void Start () {
		base.Start();
		
		trashRealText.gameObject.SetActive(false);
		SetState(STATE.WAIT);
	}
	
	public void SetState (STATE newState) {
		// Cleanup for the state being left runs before the new state is stored.
		switch (currentState) {
		case STATE.BUTTON_DOWN:
			trashRealText.gameObject.SetActive(false);
			gameObject.transform.localScale = new Vector3(baseScaleX, baseScaleY, 1.0f);
			break;
		}
		
		currentState = newState;
		currentStateTime = 0.0f;
		switch (currentState) {
		case STATE.BUTTON_DOWN:
			trashRealText.gameObject.SetActive(true);
			break;
		case STATE.BUTTON_UP:
			break;
		}
	}

	public void SetPlayerNum(int index){
		// Converts the zero-based index for display: index 0 reads "Clear Player 1 Wins?".
		index++;
		trashRealText.text = "Clear Player " + index + " Wins?";
		SetState(STATE.WAIT);
	}

	public override void ActivateButton () {
		if(gameObject.activeSelf){
			base.ActivateButton();
			gameObject.SetActive(false);
		}
	}

	public override void Update () {
		base.Update();

		currentStateTime += Time.deltaTime;

		switch (currentState) {
		case STATE.BUTTON_DOWN:
			float increaseValue = 0.1f;
			// Grows linearly with hold time: at 0.75 of 1.5 seconds the scale is 1.05.
			float scaleValue = 1.0f + Mathf.Lerp(0.0f, increaseValue, currentStateTime/buttonHoldTime);
			gameObject.transform.localScale = new Vector3(scaleValue*baseScaleX, scaleValue*baseScaleY, 1.0f);

			if (currentStateTime > buttonHoldTime) {
				GameController.staticGC.PlayButtonSound();
				ActivateButton();
				// Runs after the object was hidden, still restoring scale and hiding the text.
				SetState(STATE.WAIT);
			}
			break;
		}
	}

	public void RemoveDuringMenu () {
		// Hides the button only when it is not being held.
		if (currentState == TrashButton.STATE.WAIT) {
			gameObject.SetActive(false);
		}
	}

	public override void ProcessButtonDown () {
		SetState(STATE.BUTTON_DOWN);
	}

	public virtual void OnMouseUp () {
		SetState(STATE.WAIT);
	}
	
	public virtual void OnTouchUp () {
		SetState(STATE.WAIT);
	}
}
