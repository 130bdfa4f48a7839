/*
 * Title menu that resets the game when shown and starts either single-player or party play. Its
 * SetState override destroys the active level on ACTIVE, so Start, ResetMenu and TurnOn (through
 * the base TurnOn) all leave no level running. The Play and Party buttons set the player mode,
 * then turn this menu off and hand over to the picker.
 */
using UnityEngine;

public class MainMenu : MenuBase
{
    public ButtonBase playButton;
    public TrashButton trashProgressButton;
    public ButtonBase restartButtonActive;

    public ConfirmDeleteMenu deleteMenu;

    public GameObject buttonsGroup;
    public GameObject buttonsGroupPC;

    public TextMesh versionText;

	public override void Start()
	{
  	    // base.Start sets OFF and registers the menu; it runs first so that the SetState(ACTIVE)
  	    // below is the final state.
  	    base.Start();

         playButton.parentMenu = this;
        
        // Both button groups start hidden, and TurnOn later shows the one that matches the
        // platform.
        buttonsGroup.gameObject.SetActive(false);
        buttonsGroupPC.gameObject.SetActive(false);
        gameObject.SetActive(true);
		SetState(STATE.ACTIVE);
        
        GameController.staticGC.InitCameraZoomMenus();
        versionText.text = GameController.gameVersionStr;
	}

    public override void SetState(STATE newState)
    {
        base.SetState(newState);
        switch(currentState)
        {
            case STATE.ACTIVE:
                GameController.staticGC.DestroyActiveLevel();
                break;

            case STATE.OFF:
                break;
        }
    }

    public void ResetMenu()
    {
        if (GameController.DebugLog)
            Debug.Log(" main menu resetmenu");

        // The race is exited before entering ACTIVE destroys the level.
        GameController.staticGC.RaceExit();
        SetState(STATE.ACTIVE);
    }

    public void PreparePicker()
    {
        SetState(STATE.OFF);
 
        GameController.staticGC.PreparePickerFirstTime();
    }

    public override void TurnOn()
    {
        base.TurnOn();

        GameController.staticGC.InitCameraZoomMenus();
        GameController.staticGC.RaceExit();

        // The Windows player and editor and the macOS player get the PC button group; every other
        // platform gets the touch group.
        if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXPlayer)
        {
            buttonsGroup.gameObject.SetActive(true);
        }
        else
        {
            buttonsGroupPC.gameObject.SetActive(true);
        }


        // Clears whichever picker matches the current player mode.
        if (GameController.staticGC.singlePlayer)
        {
            GameController.staticGC.pickerMenuSingle.CleanUp();
        }
        else
        {
            GameController.staticGC.pickerMenuParty.CleanUp();
        }
       
        if(trashProgressButton != null)
        {
            // The trash button is visible only when saved progress exists.
            trashProgressButton.gameObject.SetActive(GameController.staticGC.ProgressExists());
        }
    }

    /// <summary>
    /// Returns true for the four buttons handled here and false for any other button.
    /// </summary>
    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        switch (buttonIndex)
        {
            case ButtonBase.BUTTONS.PLAY:
                GameController.staticGC.SetSinglePlayer(true);
                GameController.staticGC.PlayButtonSound();
                PreparePicker();
                return true;

            case ButtonBase.BUTTONS.PARTY:
                GameController.staticGC.SetSinglePlayer(false);
                GameController.staticGC.PlayButtonSound();
                PreparePicker();
                return true;

            case ButtonBase.BUTTONS.DISABLE_M_TOUCH:
                // The settings link opens only when the reported iOS version is above 7, but the
                // button still counts as handled.
                if (GameController.iOSVersion() > 7)
                {
                    Application.OpenURL("app-settings:");
                }
                return true;

            case ButtonBase.BUTTONS.TRASH:
                TurnOff();
                deleteMenu.TurnOn();
                return true;
 
        }
        return false;
    }
}
