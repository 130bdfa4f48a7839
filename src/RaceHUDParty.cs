/*
 * Party race HUD that shows the running race time and, after StartEndCount, a second force-end
 * time; both are refreshed from the game controller each Update while the HUD follows the 2D
 * camera. It also holds debug texts for the touch count and for each touch state. SetTouchState
 * marks a slot as updated, and CleanTouchStates adds "old " to each marked slot and clears the
 * mark, so each written state gets tagged once. The static SetAlphaChildren is used by race tracks
 * to fade whole HUD trees.
 */
using UnityEngine;

public class RaceHUDParty : RaceHUDBase
{
    //texts
    public SecondsTimeText timeTextObj;
    public SecondsTimeText timeTextEndObj;


    Vector3 posOffset = new Vector3();

    public TextMesh debugTouchCountText;
    public TextMesh[] debugTouchState;
    /// <summary>
    /// Updated flags, matched by index to debugTouchState.
    /// </summary>
    bool[] debugTouchUpdated = new bool[4];
    static float testHorseTimeMax = 0.3f;
    float testHorseTimer;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void SetTouchCount(int newCount)
    {
        debugTouchCountText.text = "touch count: " + newCount;
    }

    public void CleanTouchStates()
    {
        for (int i = 0; i < debugTouchState.Length; i++)
        {
            if (debugTouchUpdated[i])
            {
                debugTouchUpdated[i] = false;
                debugTouchState[i].text = "old " + debugTouchState[i].text;
            }
        }
    }

    public void SetTouchState(string newText, int index)
    {
        // Indexes at or past the number of text slots are ignored.
        if (index < debugTouchState.Length)
        {
            debugTouchState[index].text = newText;
            debugTouchUpdated[index] = true;
        }
    }

    public override void TurnOn()
    {
        gameObject.SetActive(true);

        timeTextEndObj.gameObject.SetActive(false);

        // The offset is read from the current position on every TurnOn.
        posOffset = transform.position;

        if (GameController.staticGC.takeScreenShots)
        {
            posOffset.z += 10.0f;
        }
    }

    public override void Reset()
    {
        gameObject.SetActive(false);

        timeTextEndObj.gameObject.SetActive(false);
    }

    public override void StartEndCount()
    {
        timeTextEndObj.gameObject.SetActive(true);
    }

    public static void SetAlphaChildren(GameObject checkObj, float newAlpha)
    {
        if (checkObj != null)
        {
            if (checkObj.GetComponent<Renderer>() != null)
            {
                // Keeps the red, green and blue values and replaces only the alpha; reading
                // .material gives this renderer its own material instance.
                checkObj.GetComponent<Renderer>().material.color = new Color(
                checkObj.GetComponent<Renderer>().material.color.r,
                checkObj.GetComponent<Renderer>().material.color.g,
                checkObj.GetComponent<Renderer>().material.color.b,
                newAlpha);
            }

            // Recurses depth-first, so every descendant with a Renderer gets the same alpha.
            foreach (Transform child in checkObj.transform)
            {
                SetAlphaChildren(child.gameObject, newAlpha);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        timeTextObj.PrepTimeForDraw(GameController.staticGC.raceRunTime);

        // The force-end time is redrawn only while StartEndCount has left it visible.
        if (timeTextEndObj.gameObject.activeSelf)
        {
            timeTextEndObj.PrepTimeForDraw(GameController.staticGC.raceRunTimeForceEnd);
        }

        transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + posOffset.x,
            GameController.staticGC.camera2D.transform.position.y + posOffset.y,
            posOffset.z);
    }
}
