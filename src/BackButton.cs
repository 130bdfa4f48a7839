/*
 * Back button: activating it hides its parent menu, shows that menu's back menu and plays the
 * button sound, and each frame it re-pins itself to the 2D camera.
 */
using UnityEngine;

public class BackButton : ButtonBase 
{
	Vector3 posOffset = new Vector3 (-2.4f, -7.3f, -2f);

	//	MISC METHODS -----------------------
	public override void Start()
	{
		base.Start();
		buttonIndex = BUTTONS.BACK_MENU;
	}

	public override void ActivateButton()
	{
		base.ActivateButton();

		// turn off old menu
		parentMenu.TurnOff();

		// turn on menu
		parentMenu.backMenu.TurnOn();

		GameController.staticGC.PlayButtonSound();
	}

	//	UPDATE
	public override void Update()
	{
		base.Update();
		// x and y follow the camera, while z follows the parent menu.
		this.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + posOffset.x,GameController.staticGC.camera2D.transform.position.y + posOffset.y,parentMenu.transform.position.z + posOffset.z);
	}
}
