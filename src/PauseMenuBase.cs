/*
 * Shared pause menu logic: it wires its buttons to itself, keeps itself at a fixed offset from the
 * camera while ACTIVE, and offers helpers that switch the menu state before handing control to the
 * game controller.
 */
using UnityEngine;

public class PauseMenuBase : MenuBase
{
	public ButtonBase restartButtonActive;

	public ButtonBase winnersButtonActive;

	Vector3 posOffset = new Vector3 ();

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();

		throwsRoses = false;

		restartButtonActive.parentMenu = this;
		if (winnersButtonActive != null)
		{
			winnersButtonActive.parentMenu = this;
		}

		// In screenshot mode the menu's depth is pushed 10 units further along z.
		if (GameController.staticGC.takeScreenShots == true)
		{
			origPos.z += 10;
		}

	}

	public override void SetState (STATE newState)
	{
		base.SetState (newState);

		switch (currentState)
		{
			// Entering ACTIVE always shows restart and hides the winners button if one is
			// assigned.
			case MenuBase.STATE.ACTIVE:
				{
					restartButtonActive.gameObject.SetActive (true);
					if (winnersButtonActive != null)
					{
						winnersButtonActive.gameObject.SetActive (false);
					}
				}
				break;

			case MenuBase.STATE.OFF:
				break;
		}
	}

	public void ResetMenu ()
	{
		if (GameController.DebugLog)
			Debug.Log (" pause menu resetmenu");
		SetState (MenuBase.STATE.ACTIVE);
		GameController.staticGC.RaceExit ();
	}

	public void PrepareTraining ()
	{
		SetState (MenuBase.STATE.OFF);
		GameController.staticGC.PrepareTraining ();
	}

	public void PrepareRace ()
	{
		SetState (MenuBase.STATE.OFF);
		GameController.staticGC.PrepareRace ();
	}

	public override void TurnOn ()
	{
		base.TurnOn ();
	}

	/// <summary>
	/// Swaps restart for winners only when a winners button exists; otherwise restart stays
	/// visible.
	/// </summary>
	public void ChangeToWinnersButton ()
	{
		if (winnersButtonActive != null)
		{
			restartButtonActive.gameObject.SetActive (false);
			winnersButtonActive.gameObject.SetActive (true);
		}
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		switch (currentState)
		{
			case MenuBase.STATE.ACTIVE:
				// origPos x and y act as offsets from the camera, while its z is used as an
				// absolute depth.
				transform.position = new Vector3 (GameController.staticGC.camera2D.transform.position.x + origPos.x, GameController.staticGC.camera2D.transform.position.y + origPos.y, origPos.z);
				break;
		}
	}

	public void PauseStart ()
	{
		GameController.staticGC.PlayButtonSound ();
		GameController.staticGC.PauseGame ();
	}

	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		switch (buttonIndex)
		{
			case ButtonBase.BUTTONS.PAUSE:
				{
					PauseStart ();
					return true;
				}
		}
		return false;
	}
}
