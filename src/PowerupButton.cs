/*
 * Runs one HUD powerup button that players pay for with red roses. ActivateButton charges the
 * current cost, raises the price through the shared static inflation, and starts a cooldown that
 * Update counts down. After the cooldown, Update keeps the button available exactly while the rose
 * total covers the cost. SetAvailable switches between the dimmed and bright graphics. It also
 * shows any tutorial popup that TurnOnTutorial held back while the button was unavailable. Desktop
 * players and editors can also fire the button with its keycode.
 */
using UnityEngine;

public class PowerupButton : ButtonBase
{
    /// <summary>
    /// Static, so every powerup button shares one price increase: each purchase on any button adds
    /// the current value to that button's cost and then grows it by inflationAcc.
    /// </summary>
    public static int inflation = 11;
    public static int inflationMax = 11;
    public static int inflationAcc = 1;

    /// <summary>
    /// Upper bound, in seconds, on the extra cooldown that race distance adds in ActivateButton.
    /// </summary>
    private static float useTimeMaxExtra = 3.0f;

    /// <summary>
    /// Names with at least this many characters get their text squeezed horizontally to
    /// longNameScale.
    /// </summary>
    public static int longNameLength = 5;
    public static float longNameScale = 0.8f;

    private int cost = 5;

    public GameObject detailsObj;
    public TextMesh costText;
    public TextMesh powerupText;

    public GameObject tutorialGroup;
    private bool tutorialRequested = false;
    public GameObject specialArtObj;

    private int powerupIndex;

    /// <summary>
    /// Base cooldown in seconds after a use; inUseTime counts down from this plus the distance
    /// extra.
    /// </summary>
    float inUseTimeMax = 6.0f;
    private float inUseTime;

    public KeyCode keycode;

    public override void Start()
    {
        base.Start();
        SetAvailable(false);
    }
    //popup for tutorial
    public void TurnOnTutorial()
    {
        if (GameController.DebugLog)
            Debug.Log(name + " turn on tut, avail " + available + " use count " + SaveLoadObj.savedGame.gameData.powerupUseCount[powerupIndex]);
        // An unavailable button holds the popup back: the flag makes SetAvailable(true) call this
        // method again later. Even when available, the popup only appears if this powerupIndex has
        // never been used.
        if (!available)
        {
            tutorialRequested = true;
        }
        else if (tutorialGroup != null)
        {
            tutorialRequested = false; //request fulfilled, turn off so it doesn't call again
            if (SaveLoadObj.savedGame.gameData.powerupUseCount[powerupIndex] == 0)
            {
                tutorialGroup.gameObject.SetActive(true);
            }
        }
    }
    public void TurnOffTutorial()
    {
        if (tutorialGroup != null)
        {
            tutorialGroup.gameObject.SetActive(false);
        }
        tutorialRequested = false; //request fulfilled, turn off so it doesn't call again
    }

    //SYSTEM / INITIALIZATION
    public void SetPowerupIndex(int newIndex)
    {
        powerupIndex = newIndex;
    }
    public int GetPowerupIndex()
    {
        return powerupIndex;
    }

    /// <summary>
    /// Clears the cooldown, makes the button available and drops any pending tutorial request.
    /// </summary>
    public void Reset()
    {
        inUseTime = 0;
        SetAvailable(true);
        TurnOffTutorial();
    }
    public void SetNameType(string newName, ButtonBase.BUTTONS newType)
    {
        powerupText.text = newName;

        // For example "BOOST" (5 letters) is scaled to 0.8 in x while "POW" keeps its scale.
        if (newName.Length >= longNameLength)
            powerupText.transform.localScale = new Vector3(longNameScale, 1, 1);

        buttonIndex = newType;
    }
    public void SetCost(int newCost)
    {
        costText.text = "" + newCost;
        cost = newCost;
    }
    public void SetInUseTimeMax(float newTime)
    {
        inUseTimeMax = newTime;
    }
    /// <summary>
    /// With the defaults, cost 5 and inflation 11 give a new cost of 16, and the next purchase on
    /// any button then adds 12.
    /// </summary>
    private void InflateCost()
    {
        cost += inflation;
        inflation += inflationAcc;
        SetCost(cost);
    }
    //BUTTON INTERACTION
    public override void ActivateButton()
    {
        // The cooldown check blocks reuse until Update has run inUseTime down to zero.
        if (available && inUseTime <= 0 && !GameController.staticGC.GamePaused())
        {
            base.ActivateButton();

            GameController.staticGC.LogPowerUpUsedEvent();

            // Roses are charged at the price before this use's inflation is applied.
            GameController.staticGC.UseRedRoses(cost);
            InflateCost();

            SetAvailable(false);

            // raceRunDist is divided by 1000 and capped at useTimeMaxExtra. For example, 1500
            // gives 1.5, so the cooldown is 6 + 1.5 = 7.5 s, while 5000 is capped at 3 for 9 s.
            float dist = GameController.staticGC.raceRunDist / 1000f;
            if (dist > useTimeMaxExtra)
                dist = useTimeMaxExtra;

            inUseTime = inUseTimeMax + dist;

            // Counts uses per powerupIndex; a nonzero count stops TurnOnTutorial from showing this
            // popup again.
            SaveLoadObj.savedGame.gameData.powerupUseCount[powerupIndex]++;
            TurnOffTutorial();
        }
    }
    //VISUALS
    void ButtonGraphicSet(bool setOn)
    {
        if (setOn)
        {
            detailsObj.SetActive(true);
            // Available buttons are drawn opaque, or at 0.8 alpha when iPhone5AspectRatio is true;
            // unavailable ones are drawn at 0.2 alpha with details hidden, and specialArtObj is
            // tinted the same way when present.
            float alpha = GameController.staticGC.iPhone5AspectRatio() ? 0.8f : 1.0f;
            gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);
            if (specialArtObj != null)
                specialArtObj.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);
        }
        else
        {
            detailsObj.SetActive(false);
            gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.2f);
            if (specialArtObj != null)
                specialArtObj.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.2f);
        }
    }
    public override void SetAvailable(bool newAvail)
    {
        available = newAvail;
        ButtonGraphicSet(available);

        if (available)
        {
            // Shows a tutorial that was requested while the button was unavailable.
            if (tutorialRequested)
            {
                TurnOnTutorial();//fulfillments
            }
        }
        else
        {
            if (tutorialGroup != null)
            {
                tutorialGroup.gameObject.SetActive(false);
            }
        }
    }
    public override void Update()
    {
        base.Update();

        // When the timer runs out, the button returns only if roses cover the cost. Otherwise the
        // else branch re-checks the rose total on each later frame.
        if (inUseTime > 0)
        {
            inUseTime -= Time.deltaTime;
            if ((inUseTime <= 0) && (GameController.staticGC.GetRedRoseCountTotal() >= cost))
                SetAvailable(true);
        }
        else
        {
            if (!available && (GameController.staticGC.GetRedRoseCountTotal() >= cost))//not available and sufficient roses
                SetAvailable(true);
            if (available && (GameController.staticGC.GetRedRoseCountTotal() < cost))//available but insufficient roses
                SetAvailable(false);
        }

        //keyboard activation
        if ((Application.platform == RuntimePlatform.WindowsEditor) ||
            (Application.platform == RuntimePlatform.OSXEditor) ||
            (Application.platform == RuntimePlatform.WindowsPlayer) ||
            (Application.platform == RuntimePlatform.OSXPlayer))
        {

            // Key presses go through ActivateButton, so the same pause, cooldown and cost rules
            // apply. keyboardInput is set even if ActivateButton rejects the press.
            if (available && Input.GetKeyDown(keycode))
            {
                ActivateButton();
                GameController.keyboardInput = true;
            }
        }
    }
}
