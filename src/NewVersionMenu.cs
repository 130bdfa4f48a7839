/*
 * Shows a page with top and bottom backing pieces that slide into place over one second after
 * TurnOn, then reveals the back button. TurnOn resets the state timer through SetState, so the
 * slide restarts each time the menu opens. BACK_MENU turns the menu off and calls GameController's
 * RaceEndAfterDeathTips.
 */
using UnityEngine;

public class NewVersionMenu : MenuBase
{
    Vector3 posOffset = new Vector3(0,0,-7.5f);

    public GameObject pageObj;

    public GameObject topBack;
    public GameObject midBack;
    public GameObject botBack;

    float slideInTime;
    float slideOfs = 15;
    float slideInTimeMax = 1;

    Vector3 backTopOfs = new Vector3(0, 12.9f, 1);
    Vector3 backBotOfs = new Vector3(0, -12.9f, 1);

    public ButtonBase backButton;

    public override void TurnOn()
    {
        base.TurnOn();
        SetPage();

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBongHit);

        backButton.gameObject.SetActive(false);
        // Starts fully slid out, so the first frame does not show the pieces already in place.
        SetBackPos(1);
    } 


    /// <summary>
    /// A lerp of 1 is fully out and 0 is in place. The top piece is offset slideOfs times lerp
    /// along its rotation, the bottom piece the opposite way, and the page sits that far below; at
    /// lerp 0.75 the page is 11.25 below.
    /// </summary>
    void SetBackPos(float lerp)
    { 
        Vector3 vecTemp = Quaternion.Euler(0, 0, topBack.transform.eulerAngles.z) * new Vector3(lerp * slideOfs, 0, 0);
        topBack.transform.position = transform.position + backTopOfs + vecTemp;

        vecTemp = Quaternion.Euler(0, 0, topBack.transform.eulerAngles.z) * new Vector3(lerp * slideOfs, 0, 0);
        botBack.transform.position = transform.position + backBotOfs - vecTemp;

        pageObj.transform.position = transform.position + new Vector3(0, -slideOfs * lerp, 0);
    }

    void SetPage()
    {
        pageObj.gameObject.SetActive(true);
    }

    public override void Update()
    {
        base.Update();

        float oldTime = currentStateTime;
        currentStateTime += Time.deltaTime;
        switch (currentState)
        {
            case STATE.ACTIVE:
                // Replaces the z -6 position set by base.Update with this menu's own offset at z
                // -7.5.
                transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + posOffset.x, GameController.staticGC.camera2D.transform.position.y + posOffset.y, posOffset.z);

                if (currentStateTime < slideInTimeMax)
                {
                    float lerp = 1 - (currentStateTime / slideInTimeMax);
                    SetBackPos(lerp);
                }
                else
                {
                    SetBackPos(0);
                }

                // True only on the frame the timer crosses one second, so the back button is shown
                // once.
                if (oldTime < slideInTimeMax && currentStateTime >= slideInTimeMax)
                {
                    backButton.gameObject.SetActive(true);
                }
                break;
        }
    }

    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        if (GameController.DebugLog)
            Debug.Log(name + " process button down " + buttonIndex);
        switch (buttonIndex)
        {
            case ButtonBase.BUTTONS.BACK_MENU:
                TurnOff();

                GameController.staticGC.RaceEndAfterDeathTips();
                break;

        }
        return false;
    }
}
