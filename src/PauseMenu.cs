/*
 * Handles the pause button, and also opens the pause when the back button is pressed while ACTIVE.
 */
using UnityEngine;

public class PauseMenu : PauseMenuBase
{
	// Use this for initialization
	public override void Start ()
	{
		// On Windows player, Windows editor and macOS player the menu is moved 3 units right
		// before the base start runs.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer)
		{
			gameObject.transform.position += new Vector3 (3f, 0, 0);
		}


		base.Start ();
	}


	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();
		switch (currentState)
		{
			case MenuBase.STATE.ACTIVE:
				if (PressedBackButtonSpecial())
				{
					PauseStart ();
				}
				break;
		}
	}

	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		// Does not call the base handler; only PAUSE is consumed.
		switch (buttonIndex)
		{
			case ButtonBase.BUTTONS.PAUSE:
				GameController.staticGC.PlayButtonSound ();
				GameController.staticGC.PauseGame ();
				return true;
		}
		return false;
	}
}
