/*
 * Base class for the game's menus: a small state machine that parks a menu away from view when OFF
 * and keeps it on the 2D camera when ACTIVE. Start records the placed position, switches to OFF
 * and registers the menu with GameController. TurnOn and TurnOff toggle the GameObject and the
 * state together. Subclasses override SetState, Update and ProcessButtonDown, which returns true
 * when it has handled a button.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour
{
    public enum STATE
    {
        INIT,
        ACTIVE,
        ACTIVE_WAIT,
        ACTIVE_PRIZE,  
        PURCHASE_WAIT,
        NO_NETWORK,
        PURCHASE_COMPLETE,
        STRIPES,
        ACTIVE_GIFT,
        TURN_OFF,
        OFF,
    };

    public STATE currentState;
    /// <summary>
    /// SetState resets this to 0; this class never advances it, so subclasses that need timing add
    /// Time.deltaTime themselves.
    /// </summary>
    public float currentStateTime;

    /// <summary>
    /// Menu turned on when Escape is pressed while this menu is ACTIVE.
    /// </summary>
    public MenuBase backMenu;

    /// <summary>
    /// Stays false until Start has stored origPos, so a SetState call before Start does not move
    /// the menu using a zero position.
    /// </summary>
    protected bool origInitFinished;

    public Vector3 origPos = new Vector3();

    public bool throwsRoses = true;
    public bool acceptsAutoBackMenu = true;

    public virtual void Start()
    {
        origPos = gameObject.transform.position;

        origInitFinished = true;
        SetState(STATE.OFF);

       

        GameController.staticGC.AddNewMenu(this);
    }

    public virtual void SetState(STATE newState)
    {
        currentStateTime = 0;
        currentState = newState;
        switch (currentState)
        {
            case STATE.ACTIVE:
                if (origInitFinished)
                {
                    // ACTIVE places the menu at the camera's x and y plus its original offset,
                    // keeping the original z.
                    gameObject.transform.position = new Vector3(
                        GameController.staticGC.camera2D.transform.position.x + origPos.x,
                        GameController.staticGC.camera2D.transform.position.y + origPos.y,
                        origPos.z
                        );
                }
                break;

            case STATE.OFF:
                if (origInitFinished)
                {
                    // OFF moves the menu 40 units toward negative x from its placed position.
                    gameObject.transform.position = new Vector3(origPos.x - 40, origPos.y, origPos.z);
                }
                break;
        }
    }

    public virtual void AdFinished()
    { 
    }

    public virtual void GiftFinished()
    {
    }

    public virtual void TurnOff()
    {
        if (GameController.DebugLog)
            Debug.Log(" TurnOff MENU " + name);

        gameObject.SetActive(false);
        SetState(STATE.OFF);
    }

    public virtual void TurnOn()
    {
        if (GameController.DebugLog)
            Debug.Log(" TurnOn MENU " + name);
        gameObject.SetActive(true);
        SetState(STATE.ACTIVE);
    }
    public bool PressedBackButtonSpecial()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
    
    public virtual void Update()
    {
        switch (currentState)
        {
            case STATE.OFF:
                // A menu left in OFF deactivates itself on its next Update.
                gameObject.SetActive(false);
                break;

            case STATE.ACTIVE:
                // While ACTIVE, the menu is pinned every frame to the camera's x and y at z -6,
                // without the origPos offset that SetState applies.
                transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x,
                GameController.staticGC.camera2D.transform.position.y,
                -6);
                if (PressedBackButtonSpecial())
                {
                    if(backMenu != null)
                    { 
                        TurnOff();
                        backMenu.TurnOn();
                        GameController.staticGC.PlayButtonSound();
                    }
                }
                 break;
        }
    }

    static public void TossRoses(Vector3 tossPos)
    {
        Vector3 refPos = new Vector2(0, 6);
        float xRange = 3;
        float yRange = 1f;

        // Launches three roses. Each is aimed at a random angle up to 30 degrees either side of
        // straight up, with length 6, from a point jittered up to 3 units in x and 1 in y and
        // moved one unit toward negative z.
        for (int i = 0; i < 3; i++)
        {
            refPos = new Vector3(0, 6, 0);
                
            float zOffset = Random.Range(-30f, 30f);
            Vector3 newPos = Quaternion.Euler(0, 0, zOffset) * refPos;
            Vector2 tossVec = new Vector2(newPos.x, newPos.y);

            Vector3 resetPos = new Vector3(tossPos.x + Random.Range(-xRange, xRange), tossPos.y + Random.Range(-yRange, yRange), tossPos.z - 1);
            ThrowRose.Launch(resetPos, tossVec, true);
        }
    }
 
    public virtual bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        switch (buttonIndex)
        {
            case ButtonBase.BUTTONS.RESTORE_PURCHASES:
                GameController.staticGC.PlayButtonSound();
                Purchaser.staticThis.RestorePurchases();
                return true;
        }
        return false;
    }

    public virtual bool ButtonTryAvailable(ButtonBase.BUTTONS buttonIndex)
    {
        return true;
    }

    public virtual bool ProcessTouch()
    {
        return false;
    }
}
