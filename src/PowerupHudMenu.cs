/*
 * Lays out and runs the in-race powerup HUD. InitButtons runs on every TurnOn and names, prices,
 * stacks and resets the basic buttons. It then sets up the breed-specific special buttons over the
 * multi slot and swaps the current breed's one into that slot of pbuttonArray. ProcessButtonDown
 * turns a pressed button's type into the matching player or track effect while the menu is active
 * and the game unpaused. Update keeps the menu pinned to the 2D camera and slides it left during
 * boss spawns.
 */
using UnityEngine;
using BUTTONS = ButtonBase.BUTTONS;

public class PowerupHudMenu : MenuBase
{
    /// <summary>
    /// Basic buttons by slot. Slot i gets powerupNames[i], powerupCosts[i] and use-count index i,
    /// so those arrays need at least pbuttonArray.Length entries.
    /// </summary>
    public PowerupButton[] pbuttonArray = new PowerupButton[5];
    /// <summary>
    /// Special buttons, indexed by breed; element i gets powerupSpecialNames[i] and the button type
    /// POWERUP_SMASH + i.
    /// </summary>
    public PowerupButton[] pbuttonSpecialArray = new PowerupButton[8];

    public GameObject buttonPosHolder;

    public static string[] powerupNames = new string[] { "POW", "BOOST", "FREEZE", "BUMP", "TEST" };
    public static string[] powerupSpecialNames = new string[] { "SMASH", "UP", "STOMP", "TINY", "SLOW", "GIANT", "SAND", "CHOMP", "GLIDE", "GOBBLE", "FEATHER", "SPEED", "DREIDEL", "LASER", "SNOW", "CLAW" };
    public static int[] powerupCosts = new int[] { 5, 15, 14, 9, 11 };//pow, boost, freeze, bump

    // The scene's multi-slot button: InitButtons puts it back before it swaps in the breed's special.
    private PowerupButton multiButton;

    /// <summary>
    /// Current and target horizontal shift of the menu; Update eases the first toward the second.
    /// </summary>
    private float specialOffset;
    private float specialOffsetTarget;

    public static PowerupHudMenu staticThis;

    void Awake()
    {
        // Lets other code reach the menu through the static field without holding a reference.
        staticThis = this;
    }
    public override void Start()
    {
        bool notIPadAspect = (!GameController.staticGC.iPadAspectRatio());
        bool iPhone5 = GameController.staticGC.iPhone5AspectRatio();

        // Aspect ratios other than iPad shift the menu 0.4 to the right.
        if (notIPadAspect)
        {
            transform.position += new Vector3(0.4f, 0, 0);
        }

        if ((Application.platform == RuntimePlatform.OSXPlayer) ||	//because powers go off screen
    (Application.platform == RuntimePlatform.WindowsEditor) ||
    (Application.platform == RuntimePlatform.WindowsPlayer))
        {
            gameObject.transform.position -= new Vector3(3, 0, 0);
        }

        base.Start();
        // The menu starts hidden; TurnOn later runs InitButtons.
        gameObject.SetActive(false);
        throwsRoses = false;


        // buttonPosHolder only serves as the anchor for button positions, so it is hidden.
        buttonPosHolder.SetActive(false);

        if (GameController.staticGC.takeScreenShots)
        {
            // In screenshot mode the menu moves 10 units further in z through origPos, which
            // Update applies every frame.
            origPos.z += 10;
        }
    }

    public void InitButtons()
    {
        // Vertical spacing: slot i is placed i * 2.2 above buttonPosHolder, so slot 3 sits 6.6
        // above it.
        float offset = 2.2f;
        int multiSlot = (int)ButtonBase.BUTTONS.POWERUP_MULTI - (int)ButtonBase.powerupStartEnum;
        // If the scene's button were not put back, a later InitButtons would find the previous
        // breed's special in this slot. It would then rename, reprice and move that special as a
        // basic button.
        if (multiButton == null) multiButton = pbuttonArray[multiSlot];
        pbuttonArray[multiSlot] = multiButton;
        for (int i = 0; i < pbuttonArray.Length; i++)
        {
            pbuttonArray[i].SetNameType(powerupNames[i], (ButtonBase.BUTTONS)(i + (int)ButtonBase.powerupStartEnum));
            pbuttonArray[i].SetCost(powerupCosts[i]);
            pbuttonArray[i].transform.position = buttonPosHolder.transform.position + new Vector3(0, i * offset, 0);
            // Reset makes the button available, and SetAvailable(false) below hides it again.
            // PowerupButton.Update re-enables it once roses cover the cost.
            pbuttonArray[i].Reset();
            pbuttonArray[i].SetPowerupIndex(i);
            pbuttonArray[i].SetAvailable(false);
        }
        pbuttonArray[multiSlot].SetInUseTimeMax(HorsePlayer.smashPowerTime + 2);

        //SPECIAL PROCESS
        int specLastUsed = (int)ButtonBase.BUTTONS.POWERUP_MULTI - (int)ButtonBase.powerupStartEnum;
        PowerupButton target = pbuttonArray[multiSlot];
        for (int i = 0; i < pbuttonSpecialArray.Length; i++)
        {
            pbuttonSpecialArray[i].SetNameType(powerupSpecialNames[i], (ButtonBase.BUTTONS)(i + (int)ButtonBase.BUTTONS.POWERUP_SMASH));
            // specLastUsed equals multiSlot, so every special costs the multi slot's price and
            // uses its use-count index. That ties their tutorials to that count as well.
            pbuttonSpecialArray[i].SetCost(powerupCosts[specLastUsed]);
            // Specials sit exactly on the multi slot button, which is why all but one are made
            // inactive.
            pbuttonSpecialArray[i].transform.position = target.transform.position;
            pbuttonSpecialArray[i].Reset();
            pbuttonSpecialArray[i].SetPowerupIndex(specLastUsed);
            pbuttonSpecialArray[i].SetAvailable(false);
            pbuttonSpecialArray[i].gameObject.SetActive(false);//turn off all but base for breed
            // Special buttons use the shortcut key of the multi slot's button.
            pbuttonSpecialArray[i].keycode = pbuttonArray[multiSlot].keycode;
        }
        // Only the first special gets the longer smash-based cooldown; the others keep the
        // PowerupButton default.
        pbuttonSpecialArray[0].SetInUseTimeMax(HorsePlayer.smashPowerTime+2);
        // The breed value indexes pbuttonSpecialArray directly, so it must be below that array's
        // length.
        int myBreed = GameController.staticGC.GetCurrentPlayer().GetBreed();
        pbuttonSpecialArray[myBreed].gameObject.SetActive(true);

        // After this, the slot holds the breed's special, so TurnOnPowerupTutorials and any lookup
        // by slot reach it instead of the scene's multi button.
        pbuttonArray[multiSlot] = pbuttonSpecialArray[myBreed];
       
    }


    public override void TurnOn()
    {
        base.TurnOn();
        InitButtons();
    }
    public void TurnOnPowerupTutorials()
    {
        // Shows at most one tutorial: boost if it was never used, otherwise freeze if that was
        // never used. Slot numbers double as use-count indices, matching SetPowerupIndex in
        // InitButtons.
        int primaryUse = (int)ButtonBase.BUTTONS.POWERUP_BOOST - (int)ButtonBase.powerupStartEnum;
        int secondaryUse = (int)ButtonBase.BUTTONS.POWERUP_FREEZE - (int)ButtonBase.powerupStartEnum;

        if (SaveLoadObj.savedGame.gameData.powerupUseCount[primaryUse] == 0)
        {
            pbuttonArray[primaryUse].TurnOnTutorial();
        }
        else
        {
            if (SaveLoadObj.savedGame.gameData.powerupUseCount[secondaryUse] == 0)
            {
                pbuttonArray[secondaryUse].TurnOnTutorial();
            }
        }
    }
    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        if (GameController.DebugLog)
            Debug.Log(name + " ProcessButtonDown button index " + buttonIndex + " state " + currentState);
        // Presses count only when the menu is ACTIVE, more than 0.01 s of currentStateTime has
        // passed and the game is not paused. Otherwise the method returns false.
        if (currentState == MenuBase.STATE.ACTIVE
            && currentStateTime > 0.01f
            && !GameController.staticGC.GamePaused())
        {
            // Each case applies one effect to the current player or track. Only pow, boost, freeze
            // and bumper update stat counters, and unknown types return false so the press is not
            // treated as handled.
            switch (buttonIndex)
            {
                case BUTTONS.POWERUP_EXPLOSION:
                    GameController.staticGC.GetCurrentPlayer().PowerupExplode();
                    SaveLoadObj.savedGame.gameData.statPows++;
                    break;
                case BUTTONS.POWERUP_BOOST:
                    GameController.staticGC.GetCurrentPlayer().GetsBoostPowerup();
                    SaveLoadObj.savedGame.gameData.statBoosts++;
                    break;
                case BUTTONS.POWERUP_FREEZE:
                    GameController.staticGC.finishLineCreeper.SetFrozen();
                    SaveLoadObj.savedGame.gameData.statFreezes++;
                    break;
                case BUTTONS.POWERUP_BLOCKER:

                    GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBumperStart);
                    RoadBumper.SpawnBumper(GameController.staticGC.GetCurrentPlayer().transform.position); 
                    SaveLoadObj.savedGame.gameData.statBumpers++;
                    break;
                case BUTTONS.POWERUP_INVINCIBLE:
                    GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBatStart);
                    // Each use spawns three hammers on the player.
                    SmashHammer.Spawn(GameController.staticGC.GetCurrentPlayer().gameObject);
                    SmashHammer.Spawn(GameController.staticGC.GetCurrentPlayer().gameObject);
                    SmashHammer.Spawn(GameController.staticGC.GetCurrentPlayer().gameObject);
                    break;
                case BUTTONS.POWERUP_UP: GameController.staticGC.GetCurrentPlayer().UseCarrots(HorsePlayer.carrotPowerTime); break;
                case BUTTONS.POWERUP_STOMP: GameController.staticGC.GetCurrentPlayer().GetsStomp(HorsePlayer.stompPowerTime); break;
                case BUTTONS.POWERUP_TINY: GameController.staticGC.GetCurrentPlayer().GetsTiny(HorsePlayer.tinyPowerTime); break;
                case BUTTONS.POWERUP_GIANT: GameController.staticGC.GetCurrentPlayer().GetsGiant(HorsePlayer.giantPowerTime); break;
                case BUTTONS.POWERUP_SLOW: GameController.staticGC.GetCurrentPlayer().GetsSlow(HorsePlayer.slowPowerTime); break;
                case BUTTONS.POWERUP_SAND: GameController.staticGC.GetCurrentPlayer().GetSandStormPower(); break;
                case BUTTONS.POWERUP_SNOW: GameController.staticGC.GetCurrentPlayer().GetSnowStormPower(); break;
                case BUTTONS.POWERUP_CHOMP: GameController.staticGC.GetCurrentPlayer().GetChompPower(); break;
                case BUTTONS.POWERUP_DREIDEL: GameController.staticGC.GetCurrentPlayer().GetDreidelPower(); break;
                case BUTTONS.POWERUP_FLY: GameController.staticGC.GetCurrentPlayer().GetFlyingPower(HorsePlayer.flyingPowerTime); break;
                case BUTTONS.POWERUP_GOBBLE: GameController.staticGC.GetCurrentPlayer().GetGobbleBlast(HorsePlayer.gobblePowerTime); break;
                case BUTTONS.POWERUP_FEATHER: GameController.staticGC.GetCurrentPlayer().GetFeatherStormPower(); break;
                case BUTTONS.POWERUP_BOOTIES: GameController.staticGC.GetCurrentPlayer().GetBootiesPower(HorsePlayer.bootiesPowerTime); break;
                case BUTTONS.POWERUP_CLAW: GameController.staticGC.GetCurrentPlayer().GetsClaws(HorsePlayer.clawsPowerTime); break;
                case BUTTONS.POWERUP_LASER: GameController.staticGC.GetCurrentPlayer().GetsLaserNose(HorsePlayer.laserPowerTime); break;
                default: return false;
            }


            return true;
        }
        return false;
    }

    void Update()
    {
        // Advancing currentStateTime here feeds the 0.01 s guard in ProcessButtonDown.
        currentStateTime += Time.deltaTime;

        if(GameController.staticGC.RaceTrackCurrent().SpawnBossMode())
            specialOffsetTarget = -3;
        else
            specialOffsetTarget = 0;
        // Closes 7% of the remaining gap each frame, so the slide speed depends on frame rate.
        // From 0 toward -3, the offset is -0.21 after one frame and about -0.41 after two.
        specialOffset = Mathf.Lerp(specialOffset, specialOffsetTarget, 0.07f);

        // Keeps the menu at origPos relative to the 2D camera in x and y, with specialOffset added
        // to x; z stays at origPos.z.
        transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + origPos.x + specialOffset, GameController.staticGC.camera2D.transform.position.y + origPos.y, origPos.z);
    }
}
