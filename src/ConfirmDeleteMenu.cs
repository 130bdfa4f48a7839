/*
 * Confirmation menu for wiping saved progress. Pressing TRASH clears all progress, plays the trash
 * sound, closes this menu and reopens backMenu, and other buttons go to MenuBase. While active,
 * the menu stays pinned to the 2D camera's x and y at a fixed depth.
 */
using UnityEngine;

public class ConfirmDeleteMenu : MenuBase
{
	public ButtonBase trashProgressButtonActive;
	public BackButton backButton;
	private Vector3 posOffset = new Vector3(0,0,-6.5f);

	public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		if (GameController.DebugLog){
			Debug.Log(name + " process button down " + buttonIndex);
		}
		
		switch (buttonIndex){
		case ButtonBase.BUTTONS.TRASH:
			GameController.staticGC.ClearAllProgress();
			GameController.staticGC.PlayTrashSound();
			TurnOff();
			backMenu.TurnOn();
			return true;
		}
		return base.ProcessButtonDown(buttonIndex, buttonDown);
	}
	
	public override void Update()
	{
		base.Update();
		switch (currentState){
		case STATE.ACTIVE:
			transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + posOffset.x, 
			                                 GameController.staticGC.camera2D.transform.position.y + posOffset.y,
			                                 			posOffset.z);
			break;
		}
	}
}
