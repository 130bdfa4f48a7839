/*
 * Button that turns off its parent menu and turns on nextMenu when activated.
 */
using UnityEngine;

public class MenuButton : ButtonBase
{
    public MenuBase nextMenu;

    public override void Start()
    {
        base.Start();
        buttonIndex = BUTTONS.MENU_CONNECT;
    }

    public override void ActivateButton()
    {
        base.ActivateButton();
        parentMenu.TurnOff();
        nextMenu.TurnOn();
    }
}
