/*
 * Button that switches from its parent menu to nextMenu. When nextMenu allows it, the parent is
 * recorded as nextMenu's backMenu, so Escape handling in MenuBase leads back.
 */
using UnityEngine;

public class NextMenuButton : ButtonBase
{
    public MenuBase nextMenu;

    public override void Start()
    {
        base.Start();
        buttonIndex = BUTTONS.NEXT_MENU;
    }

    public override void ActivateButton()
    {
        if (GameController.DebugLog)
            Debug.Log(name + " activate button, parent " + parentMenu.name);
        base.ActivateButton();
        parentMenu.TurnOff();
        if(nextMenu.acceptsAutoBackMenu)
        { 
            nextMenu.backMenu = parentMenu;
        }
        nextMenu.TurnOn();
        GameController.staticGC.PlayButtonSound();
    }
}
