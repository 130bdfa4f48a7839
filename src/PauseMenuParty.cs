/*
 * Party pause menu in which both restart and winners-circle buttons force the current race to end.
 */
using UnityEngine;

public class PauseMenuParty : PauseMenuBase
{
	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		// PAUSE is not handled here and returns false.
		switch (buttonIndex)
		{
			case ButtonBase.BUTTONS.RESTART:
				GameController.staticGC.PlayButtonSound ();
				GameController.staticGC.PlayerForceRaceEnd ();
				return true;

			case ButtonBase.BUTTONS.WINNERS_CIRCLE:
				GameController.staticGC.PlayButtonSound ();
				GameController.staticGC.PlayerForceRaceEnd ();
				return true;
		}
		return false;
	}
}
