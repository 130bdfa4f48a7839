/*
 * Lets a player browse horse names from PickerMenu.horseNames within a window of 17 names around a
 * start index. StartName sets the window, and NextName and PrevName step through it, wrapping
 * inside it. A ring of 17 seen flags reveals the randomize button once every position has been
 * stepped onto. Randomize then starts a fresh window 17 names further on.
 */
using UnityEngine;

public class NameSelectMenu : MenuBase
{

    public ButtonBase nextButton;
    public ButtonBase prevButton;
    public ButtonBase randomizeButton;

    public TextMesh textMeshComp;
    public int horseNameIndex;

    public GameObject playerNumText;

    static int nameRange = 8;
    int nameIndexLeft;
    int nameIndexRight;
    /// <summary>
    /// One flag per window position: 8 names on each side plus the start.
    /// </summary>
    bool[] namesSeen = new bool[(nameRange * 2) + 1];
    int namesSeenIndex = 0;
    public PickerMenu pickerMenu;

    /// <summary>
    /// Repeats the base setup but starts in INIT instead of OFF, and wires the three buttons to
    /// this menu.
    /// </summary>
    public override void Start()
    {
        throwsRoses = false;

        origPos = gameObject.transform.position;

        origInitFinished = true;
        SetState(STATE.INIT);

        GameController.staticGC.AddNewMenu(this);

        nextButton.parentMenu = this;
        prevButton.parentMenu = this;
        randomizeButton.parentMenu = this;
    }

    public override void SetState(STATE newState)
    {
        base.SetState(newState);

        switch (currentState)
        {
            case STATE.ACTIVE:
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
            // On the first frame the menu goes OFF then ACTIVE, so it is positioned by SetState
            // after Start has stored origPos.
            case STATE.INIT:
                SetState(STATE.OFF);
                SetState(STATE.ACTIVE);
                break;
        }
    }

    public void SetPlayerNum(int playerNum)
    {
        // Shown 1-based, so player 0 reads "Player 1".
        int playerTnum = playerNum + 1;
        playerNumText.GetComponent<TextMesh>().text = "Player " + playerTnum;
    }

    public void StartName(int startIndex)
    {
        horseNameIndex = startIndex;
        textMeshComp.text = PickerMenu.horseNames[horseNameIndex];

        // With 100 names and start index 5, the right end is 13 and the left end wraps to 97.
        nameIndexRight = horseNameIndex + nameRange;
        if (nameIndexRight >= PickerMenu.horseNames.Length)
        {
            nameIndexRight -= PickerMenu.horseNames.Length;
        }
        nameIndexLeft = horseNameIndex - nameRange;
        if (nameIndexLeft < 0)
        {
            nameIndexLeft += PickerMenu.horseNames.Length;
        }

        for (int i = 0; i < namesSeen.Length; i++)
        {
            namesSeen[i] = false;
        }
        namesSeenIndex = 0;

        randomizeButton.gameObject.SetActive(false);
    }

    public void Randomize()
    {
        // Moves 17 past the current name, wrapping once past the end; for example, 95 of 100
        // becomes 12.
        int randIndex = horseNameIndex + ((nameRange*2) + 1);
        if (randIndex >= PickerMenu.horseNames.Length)
        {
            randIndex -= PickerMenu.horseNames.Length;
        }
        StartName(randIndex);
    }

    void CheckShowRandomize()
    {
        bool turnOn = true;
        for (int i = 0; i < namesSeen.Length; i++)
        {
            if (namesSeen[i] == false) turnOn = false;
        }
        if (turnOn)
        {
            randomizeButton.gameObject.SetActive(true);
        }
    }

    void NextName()
    {
        horseNameIndex++;
        // Stepping past the right end jumps to the left end; otherwise the index wraps from the
        // array end to 0. With a window of 97 to 13, Next from 13 goes to 97 and Next from 99 goes
        // to 0.
        if (horseNameIndex == nameIndexRight + 1)
        {
            horseNameIndex = nameIndexLeft;
        }
        else if (horseNameIndex >= PickerMenu.horseNames.Length)
        {
            horseNameIndex = 0;
        }

        // The seen index steps separately from the name index, so 17 presses in one direction set
        // every flag.
        namesSeenIndex++;
        if (namesSeenIndex >= namesSeen.Length)
        {
            namesSeenIndex = 0;
        }
        namesSeen[namesSeenIndex] = true;
        CheckShowRandomize();

        textMeshComp.text = PickerMenu.horseNames[horseNameIndex];
    }

    void PrevName()
    {
        horseNameIndex--;
        // Mirrors NextName: stepping before the left end jumps to the right end, and going below 0
        // wraps to the last name.
        if (horseNameIndex == nameIndexLeft - 1)
        {
            horseNameIndex = nameIndexRight;
        }
        else if (horseNameIndex < 0)
        {
            horseNameIndex = PickerMenu.horseNames.Length - 1;
        }

        namesSeenIndex--;

        if (namesSeenIndex < 0)
        {
            namesSeenIndex = namesSeen.Length - 1;
        }
        namesSeen[namesSeenIndex] = true;
        CheckShowRandomize();

        textMeshComp.text = PickerMenu.horseNames[horseNameIndex];
    }

    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        // Presses are ignored unless the menu has been ACTIVE for more than 0.02 s; only NEXT also
        // notifies the picker menu.
        if(currentState == STATE.ACTIVE && currentStateTime > .02f)
        {
            switch (buttonIndex)
            {
                case ButtonBase.BUTTONS.NEXT:
                    NextName();
                    GameController.staticGC.PlayButtonSound();
                    pickerMenu.NextNameClicked();
                    return true;

                case ButtonBase.BUTTONS.PREVIOUS:
                    GameController.staticGC.PlayButtonSound();
                    PrevName();
                    return true;

                case ButtonBase.BUTTONS.RANDOMIZE:
                    Randomize();
                    GameController.staticGC.PlayDiceSound();
                    return true;
            }
        }
        return false;
    }
}
