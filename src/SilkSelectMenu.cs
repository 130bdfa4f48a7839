/*
 * A menu for choosing a horse's silks: one pattern object from silkFrontObjs is shown at a time
 * over basicSilkBack, and the two get random paired colours. Start registers the menu with
 * GameController and sets state INIT. The first Update then moves it through OFF to ACTIVE, which
 * applies the stored player number to show or hide the trash button. Button presses arrive through
 * ProcessButtonDown: NEXT picks new colours, PREVIOUS steps to the next pattern and TRASH clears
 * that player's wins. SetWide and SetTall switch between two backgrounds and layouts.
 */
using UnityEngine;

public class SilkSelectMenu : MenuBase
{
    public static SilkSelectMenu staticThis;

    /// <summary>
    /// Start sets this to the assigned array's real length.
    /// </summary>
    public static int silkFrontCount = 17;
    public GameObject[] silkFrontObjs = new GameObject[silkFrontCount];

    public ButtonBase nextButton;
    public ButtonBase prevButton;
    public GameObject basicSilkBack;
    public GameObject silkGroupObj;
    public TrashButton trashButton;
    public int silkFrontIndex;
    public Color silkBackColor;
    public Color silkFrontColor;
    public GameObject wideBack;
    public GameObject tallBack;
    public WinsCounter winsCounter;


    private int playerNum;
    public PickerMenu pickerMenu;

    private bool didRandomize;

    // Use this for initialization
    public override void Start()
    {
        staticThis = this;
        throwsRoses = false;

        silkFrontCount = silkFrontObjs.Length;

        origPos = gameObject.transform.position;
        origInitFinished = true;
        SetState(STATE.INIT);

        GameController.staticGC.AddNewMenu(this);

        nextButton.parentMenu = this;
        prevButton.parentMenu = this;
        trashButton.parentMenu = this;
    }

    /// <summary>
    /// Makes maxLen passes of random adjacent swaps over silkFrontObjs, at most once per menu
    /// instance. The reordering means a given silkFrontIndex points at a different pattern
    /// afterwards. A maxLen of 0 or less leaves the order unchanged but still sets didRandomize.
    /// </summary>
    public void RandomizeSilkArrangement(int maxLen)
    {
        if (!didRandomize)
        {
            didRandomize = true;
            for (int i = 0; i < maxLen; i++)
                for (int j = 0; j < silkFrontObjs.Length - 1; j++)
                    if (Random.Range(0, 2) == 0)
                    {
                        GameObject tempObj = silkFrontObjs[j];
                        silkFrontObjs[j] = silkFrontObjs[j + 1];
                        silkFrontObjs[j + 1] = tempObj;
                    }
        }
    }

    public override void SetState(STATE newState)
    {
        base.SetState(newState);
        switch (currentState)
        {
            default:
            case STATE.INIT:
                break;
            case STATE.ACTIVE:
                // Reapplies the stored playerNum each time the menu becomes active, which
                // refreshes the trash button.
                SetPlayerNum(playerNum);
                break;
            case STATE.OFF:
                break;
        }
    }

    public void ResetMenu()
    {
        SetState(STATE.ACTIVE);
    }

    void Update()
    {
        currentStateTime += Time.deltaTime;
        switch (currentState)
        {
            case STATE.INIT:
                // INIT lasts one frame; passing through OFF to ACTIVE runs both SetState cases in
                // that order.
                SetState(STATE.OFF);
                SetState(STATE.ACTIVE);
                break;
            default:
            case STATE.ACTIVE:
            case STATE.OFF:
                break;
        }
    }

    public void SetWide()
    {
        wideBack.gameObject.SetActive(true);
        tallBack.gameObject.SetActive(false);
        trashButton.gameObject.transform.localPosition = new Vector3(4, 0, 0);
        winsCounter.gameObject.transform.localPosition = new Vector3(4, 1, 0);
    }
    /// <summary>
    /// The previous and next buttons move relative to where they are, so each call adds another
    /// offset. The trash button and wins counter get fixed positions.
    /// </summary>
    public void SetTall()
    {
        wideBack.gameObject.SetActive(false);
        tallBack.gameObject.SetActive(true);
        prevButton.gameObject.transform.localPosition += new Vector3(1.2f, 0, 0);
        nextButton.gameObject.transform.localPosition += new Vector3(1.5f, 0, 0);
        trashButton.gameObject.transform.localPosition = new Vector3(2.5f, 0, 0);
        winsCounter.gameObject.transform.localPosition = new Vector3(2.5f, 1, 0);
    }
    public void RemoveTrashButton()
    {
        trashButton.RemoveDuringMenu();
    }

    /// <summary>
    /// Steps through the patterns and wraps; with 17 objects, index 16 goes to 0.
    /// </summary>
    private void ChangeBack()
    {
        silkFrontIndex++;
        if (silkFrontIndex >= silkFrontObjs.Length)
        {
            silkFrontIndex = 0;
        }
        SetNewBack();
    }
    public void ChangeColor()
    {
        SelectColors();
    }

    /// <summary>
    /// startIndex is used as given, so it must lie within silkFrontObjs for SetNewBack to index it.
    /// </summary>
    public void StartSilk(int startIndex)
    {
        silkFrontIndex = startIndex;
        SelectColors();
    }

    public void SetPlayerNum(int newPlayerNum)
    {
        playerNum = newPlayerNum;
        // The trash button shows only for a player with at least one win. In single-player mode
        // the check below always hides it.
        if (GameController.staticGC.winsIntList[playerNum] > 0)
        {
            trashButton.SetPlayerNum(newPlayerNum);
            trashButton.gameObject.SetActive(true);
        }
        else
        {
            trashButton.gameObject.SetActive(false);
        }
        if (GameController.staticGC.singlePlayer)
        {
            trashButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Case 0 uses the colour complement: a front of (0.2, 0.7, 1) gets a back of (0.8, 0.3, 0).
    /// Cases 1 and 2 pair one random colour with white, on the front or on the back.
    /// </summary>
    private void SelectColors()
    {
        switch (Random.Range(0, 3))
        {
            default:
            case 0: // everything differnt
                silkFrontColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                silkBackColor = new Color(1 - silkFrontColor.r, 1 - silkFrontColor.g, 1 - silkFrontColor.b);
                break;
            case 1: // same as old style
                silkFrontColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                silkBackColor = new Color(1, 1, 1);
                break;
            case 2: // reversed
                silkBackColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                silkFrontColor = new Color(1, 1, 1);
                break;
        }
        SetNewBack();
    }
    private void SetNewBack()
    {
        // Hides every pattern before showing the chosen one, so only the pattern at silkFrontIndex
        // stays visible.
        for (int i = 0; i < silkFrontObjs.Length; i++)
        {
            silkFrontObjs[i].gameObject.SetActive(false);
        }
        silkFrontObjs[silkFrontIndex].gameObject.SetActive(true);
        silkFrontObjs[silkFrontIndex].gameObject.GetComponent<Renderer>().material.color = silkFrontColor;
        basicSilkBack.gameObject.GetComponent<Renderer>().material.color = silkBackColor;
    }

    public void UpdateSilksByColor()
    {
        if (GameController.DebugLog)
        {
            Debug.Log(this.name + " UpdateSilksByColor");
        }
        SetNewBack();
    }

    private void PrevName()
    {
    }
    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        // Presses count only while ACTIVE and after more than 0.02 seconds in that state. The
        // method returns true only when this menu handled the button.
        if (currentState == MenuBase.STATE.ACTIVE && currentStateTime > 0.02f)
        {
            switch (buttonIndex)
            {
                case ButtonBase.BUTTONS.NEXT:
                    GameController.staticGC.PlayButtonSound();
                    ChangeColor();
                    pickerMenu.PaintClicked();
                    return true;
                case ButtonBase.BUTTONS.PREVIOUS:
                    GameController.staticGC.PlayButtonSound();
                    ChangeBack();
                    pickerMenu.SilkClicked();
                    return true;
                case ButtonBase.BUTTONS.TRASH:
                    GameController.staticGC.ClearPlayerWins(playerNum);
                    GameController.staticGC.PlayTrashSound();
                    return true;
            }
        }
        return false;
    }
}
