/*
 * Pause menu shown during a race. It offers resume, restart, and a button that hands the current
 * player to the finish handling. While active it follows the 2D camera, and the special back press
 * acts as resume. In Start, each button gets this menu as its parent and press scaling turned off;
 * the restart button is optional, but the resume button must be assigned.
 */
using UnityEngine;


public class ResumeMenu : MenuBase
{
	
	public ButtonBase restartButtonActive;
	public ButtonBase resumeButtonActive;
	/// <summary>
	/// x and y are offsets from the camera, while z is used as an absolute depth, so the menu
	/// always sits at z -6.5.
	/// </summary>
	Vector3 posOffset = new Vector3 (0, 0, -6.5f);
	
	public override void Start ()
	{
		base.Start ();
		
		if (restartButtonActive != null) {
			restartButtonActive.parentMenu = this;
			restartButtonActive.SetScaleFromPress (false);
		}
		
		
		resumeButtonActive.parentMenu = this;
		resumeButtonActive.SetScaleFromPress (false);
		
		throwsRoses = false;
	}
	
	public override void SetState (STATE newState)
	{
		base.SetState (newState);
		
		switch (currentState) {
			
		
		case STATE.ACTIVE:
			{
				if (restartButtonActive != null) {
					restartButtonActive.gameObject.SetActive (true);
				}
				resumeButtonActive.gameObject.SetActive (true);



				break;
			}
		
		case STATE.OFF:
			{
				break;
			}
		}
	}
	public override void Update ()
	{
		switch (currentState) {
		case STATE.ACTIVE:
			{
				
				// Recomputed every frame so the menu stays on the moving camera. A camera at (3,
				// 10) puts the menu at (3, 10, -6.5).
				transform.position = new Vector3 (GameController.staticGC.camera2D.transform.position.x + posOffset.x,
						GameController.staticGC.camera2D.transform.position.y + posOffset.y, posOffset.z);

				if (PressedBackButtonSpecial () == true) {
					ResumeGameNow ();
				}
				break;
			}
			
		}
	}
	
	
	void ResumeGameNow ()
	{
		GameController.staticGC.PlayButtonSound ();
		GameController.staticGC.UnPauseGame ();
	}
	
	
	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		if (GameController.DebugLog) {
			Debug.Log (name + ", process button down " + buttonIndex);
		}
		switch (buttonIndex) {
			
		case ButtonBase.BUTTONS.RESTART:
			{
				GameController.staticGC.PlayButtonSound ();
				// Restart hides this menu, exits the current race, and then prepares a new one, in
				// that order.
				TurnOff ();
				GameController.staticGC.RaceExit ();
				GameController.staticGC.PrepareRace ();
				return true;
			}
		case ButtonBase.BUTTONS.RESUME:
			{
				ResumeGameNow ();
				
				return true;
			}
		
		
		
		case ButtonBase.BUTTONS.NEXT_MENU:
			{
				GameController.staticGC.PlayButtonSound ();
				
				// Unpauses before passing the current player to the finish handler. Unlike the
				// other cases, this one breaks and returns false.
				GameController.staticGC.UnPauseGame ();
				HorsePlayer horse = GameController.staticGC.GetCurrentPlayer();
				GameController.staticGC.PlayerTouchedFinishCreeper (horse);
				break;
			}
			
		}
		return false;
	}
	

	
}
