/*
 * Menu with two buttons. NEXT plays the button sound, closes the menu and calls PreparePicker.
 * DISABLE_M_TOUCH opens the app's settings page only when iOSVersion is above 7. Both report the
 * press as handled, and the settings button is hidden whenever it could not open the page.
 */
using UnityEngine;

public class DisableGesturesMenu : MenuBase
{
	public ButtonBase disableButton;

	public override void TurnOn()
	{
		base.TurnOn();
		// The settings button shows where it can open the app's settings page.
		disableButton.gameObject.SetActive(GameController.iOSVersion() > 7.0f);
	}
	
	public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		base.ProcessButtonDown(buttonIndex, buttonDown);
		if (GameController.DebugLog){
			Debug.Log(name + " process button down " + buttonIndex);
		}
		
		switch (buttonIndex){
		case ButtonBase.BUTTONS.NEXT:
			GameController.staticGC.PlayButtonSound();
			TurnOff();
			GameController.staticGC.PreparePicker();
			return true;
		case ButtonBase.BUTTONS.DISABLE_M_TOUCH:
			if (GameController.iOSVersion() > 7.0f){
				Application.OpenURL("app-settings:");
			}
			return true;
		}
		return false;
	}
}
