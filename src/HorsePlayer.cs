/*
 * Drives one racer in a Unity 2D race. Hoof presses from AddHoofForceLeft and AddHoofForceRight
 * push and spin a Rigidbody2D, while collisions and triggers bump it, slow it on glue or ice, move
 * it through party checkpoints and detect the finish. Timed powers change its size, drag,
 * collider, time scale and nearby obstacles. Outside INIT and pause, each Update runs the power
 * timers, solo stamina, a verlet pass that drags the tail, neck and head art behind the body, and
 * the logic for the current state. Several powers share one powerSubTimer, and collisions, hoof
 * presses and CPU steering all use bumpTime and bumpTimer. Awake caches the rigidbody and collider
 * that most other methods use, and SetPlayerNum picks the solo or party force tuning.
 */
using UnityEngine;

public class HorsePlayer : MonoBehaviour {
    
    /// <summary>
    /// Degrees a wing tilts per unit of its target; UpdateTurkeyParts subtracts target times this
    /// from the body angle, so the fly target 1.2 gives a 54 degree tilt.
    /// </summary>
    private static float wingAngle = 45.0f;

    /// <summary>
    /// Idle widths that the flat tail targets decay toward in UpdateFlatTail; hoof presses raise
    /// the targets to flatTail1Fast and flatTail2Fast.
    /// </summary>
    private static float flatTail1Idle = 0.5f;
    private static float flatTail2Idle = 0.7f;

    /// <summary>
    /// Minimum seconds between clop sounds in party mode, compared against clopSoundTimer in
    /// PlayHorseHoofClop.
    /// </summary>
    private static float clopSoundTimeMax = 0.03f;

    /// <summary>
    /// The solo finish creeper speed is 3.5 minus 0.1 per FINISH_CREEPER upgrade level, so level 5
    /// gives 3.0.
    /// </summary>
    private static float finishCreepSpeedStart = 3.5f;
    private static float finishCreepSpeedUpgrade = 0.1f;

    /// <summary>
    /// Angular drag at full stamina is 0.85 plus 0.05 per SPIN_DAMPING level; SetRegularAngularDrag
    /// lerps from angularDragMin toward it as stamina recovers.
    /// </summary>
    private static float angularDragStart = 0.85f;
    private static float angularDragUpgrade = 0.05f;

    /// <summary>
    /// Angular drag reached when the stamina index is at its top value, staminaMax - 1.
    /// </summary>
    private static float angularDragMin = 0.25f;

    /// <summary>
    /// Drag applied while under 0.1 seconds of boost remain, braking the horse before regular drag
    /// returns.
    /// </summary>
    private static float endBoostLinearDrag = 10;

    /// <summary>
    /// Per-press spin factor for solo races; party races use pushTorqueParty instead, and
    /// SetPlayerNum makes the choice.
    /// </summary>
    private static float pushTorqueStart = 0.5f;
    private static float pushTorqueUpgrade = 0.02f;

    public static float extraTouchTimerMax = 0.2f;
    public static float extraTouchTimerStart = 0.2f;
    public static float extraTouchTimerUpgrade = 0.01f;

    /// <summary>
    /// The solo bump multiplier is 3.0 minus 0.1 per BUMP_DAMPING level; SetNewStaminaValues lerps
    /// it back toward bumpMax as stamina drops.
    /// </summary>
    private static float upgradeBumpStart = 3.0f;
    private static float upgradeBumpUpgrade = 0.1f;

    private static float bumpMax = 3.0f;

    private static float bouncinessStart = 1.0f;
    private static float bouncinessUpgrade = 0.05f;

    /// <summary>
    /// Magnet levels at or below magnetSizeStartMin hide the magnet and set it to that minimum
    /// size; above it the size is 0.7 plus 0.3 per level, so level 2 gives 1.3.
    /// </summary>
    private static float magnetSizeStartMin = 0.3f;
    private static float magnetSizeStart = 0.7f;
    private static float magnetSizeUpgrade = 0.3f;

    /// <summary>
    /// Cap on the mass-based bump factor in both collision paths; bumpSpeedMult times the other
    /// body's mass is clamped to this.
    /// </summary>
    private static float bumpSpeedModMax = 1.0f;
    private static float bumpSpeedMult = 1.0f;

    /// <summary>
    /// Cooldown after a rose is lost in RoseHurt, during which further hurts are ignored.
    /// </summary>
    private static float roseHurtTimeMax = 0.25f;

    /// <summary>
    /// Stamina levels that one water item removes. staminaMax sets the number of levels, so indexes
    /// run 0 to 4 and GetStamina_T_value divides by 4, which needs staminaMax above 1.
    /// </summary>
    private static int staminaWaterPlus = 1;
    public static int staminaMax = 5;
    /// <summary>
    /// Race distance covered between stamina drops in solo races.
    /// </summary>
    private static float staminaDecreaseDist = 125.0f;
    
    private static float staminaOverMult = 0.9f;
    private static float staminaPlus = 2.0f;

    /// <summary>
    /// Seconds that an oats item adds to boostActiveTime.
    /// </summary>
    private static float itemOatsTimeMax = 1.5f;

    private static float powerupExplodeRadius = 8.0f;
    /// <summary>
    /// Radius cleared by DestroyObjectsAround for boost, oats, water and power explosions, and when
    /// boost or flight ends.
    /// </summary>
    private static float boostExplodeRadius = 30.0f;

    /// <summary>
    /// Upward force added when a solo collision hits a RoadBumper.
    /// </summary>
    private static float bumperPushMod = 200.0f;

    /// <summary>
    /// Seconds between alternating front-hoof dirt marks while boosting.
    /// </summary>
    private static float boostDirtMarkTimeMax = 0.1f;

    /// <summary>
    /// Hoof arrows hide once the race distance passes the tutorial distance. After this many solo
    /// races the check uses hoofArrowTutorialDist, before that hoofArrowTutorialDistEarly; both are
    /// 300.
    /// </summary>
    private static int hoofArrowTutorialPlayTimes = 30;
    private static float hoofArrowTutorialDist = 300.0f;
    private static float hoofArrowTutorialDistEarly = 300.0f;

    /// <summary>
    /// Angular drag applied every frame while touchedGlueTimer is running.
    /// </summary>
    private static float angularDragGlue = 5.0f;

    /// <summary>
    /// Z offset from the body at which hoof marks are placed; chunk effects then start 0.02 nearer
    /// in z than the mark.
    /// </summary>
    private static float dirtMarkPosZ = 0.9f;

    /// <summary>
    /// In ACTIVE, the dirt chunk speed mods fall by 5 per scaled second while above
    /// dirtChunkExplodeSpeedTarget, and each hoof press resets its own side to
    /// dirtChunkExplodeSpeedHigh. A press 0.2 seconds after the last one on that side throws at 2.0
    /// - 1.0 = 1.0.
    /// </summary>
    private static float dirtChunkExplodeSpeedModReduce = 5.0f;

    private static float dirtChunkExplodeSpeedTarget = 0.2f;

    private static float dirtChunkExplodeSpeedHigh = 2.0f;

    /// <summary>
    /// Multiplier on the hoof push force while booties are active; it turns the solo x push of 26.6
    /// into 46.55.
    /// </summary>
    private static float bootiesSpeedMod = 1.75f;

    /// <summary>
    /// Scaled seconds between gobble shock-wave bursts.
    /// </summary>
    private static float gobbleSubTimeMax = 2.0f;

    /// <summary>
    /// Speed cap applied to the rigidbody on every update while flying.
    /// </summary>
    private static float maxFlyingSpeed = 6.5f;

    /// <summary>
    /// While flying, the body's z moves toward flyingZ, the shadow offset toward flyingOfsPosMax,
    /// and the scale from fullSizeScale toward flyingScale.
    /// </summary>
    private static float flyingZ = -2.1f;
    private static float flyingOfsPosMax = 2.0f;
    private static float flyingScale = 0.8f;

    /// <summary>
    /// Normal body scale, restored when tiny, giant or flying ends.
    /// </summary>
    private static float fullSizeScale = 0.65f;

    /// <summary>
    /// Tiny sets the scale to 0.35 and neck segments to 0.6 of their regular length;
    /// tinyScaleChange also scales press torque and solo bump spin.
    /// </summary>
    private static float tinyScale = 0.35f;
    private static float tinyScaleChange = 0.6f;

    /// <summary>
    /// Giant sets the scale to 1.1 and neck segments to 1.6 times their regular length.
    /// </summary>
    private static float giantScale = 1.1f;
    private static float giantScaleChange = 1.6f;

    /// <summary>
    /// Public power durations; UpdateFlyingPower compares the remaining flight time with
    /// flyingPowerTime to find the start of a flight.
    /// </summary>
    public static float smashPowerTime = 12.0f;

    public static float carrotPowerTime = 6.0f;

    public static float stompPowerTime = 12.0f;

    public static float tinyPowerTime = 12.0f;

    public static float giantPowerTime = 12.0f;

    public static float slowPowerTime = 25.0f;

    public static float gobblePowerTime = 12.0f;

    public static float flyingPowerTime = 9.0f;

    public static float bootiesPowerTime = 10.0f;

    public static float clawsPowerTime = 10.0f;

    public static float laserPowerTime = 15.0f;

    /// <summary>
    /// TextMesh holder that shows the 1-based player number, replaced by OK when the horse finishes
    /// in party mode.
    /// </summary>
    public GameObject playerNumText;

    public int playerNum;
    public string playerName;
    public string horseName;

    public HorseHoof hoofFrontLeft;
    public HorseHoof hoofFrontRight;
    public HorseHoof hoofBackLeft;
    public HorseHoof hoofBackRight;

    //used for non-trivial rider layer in front of the horse
    public GameObject coverBack;
    public GameObject coverFront;

    public GameObject tailObj;
    public GameObject tailObj2;
    public GameObject neckObj;
    public GameObject headObj;

    public enum SOUND_TYPE : int {
        HORSE = 0,
        TURKEY,
        RHINO,
        BIRD,
        FOX,
        ALLIGATOR,
    }

    /// <summary>
    /// In solo InitUpgrades this is created when null and parented to the horse, so it moves with
    /// it; SetMagnetSize then sizes it.
    /// </summary>
    public RoseMagnet roseMagnet;
    public HoofArrow hoofArrowLeft;
    public HoofArrow hoofArrowRight;

    public GameObject wingLeft;
    public GameObject wingRight;
    /// <summary>
    /// Wing targets: hoof presses set the fly value, and every frame the targets decay toward the
    /// idle value. The right wing uses the negated values.
    /// </summary>
    public float wingTargetFly = 1.2f;
    public float wingTargetIdle = 0.05f;

    public GameObject flatTail1;
    public float flatTail1Fast = 2.0f;
    public GameObject flatTail2;
    public float flatTail2Fast = 3.0f;
    /// <summary>
    /// Current flat tail width targets, raised by hoof presses and lerped toward the idle widths
    /// every frame.
    /// </summary>
    private float tail1Target = 1.0f;
    private float tail2Target = 1.0f;

    public GameObject shadowObj;

    public GameObject bootieLeft;
    public GameObject bootieRight;

    public float hoofOffsetMod = 0.5f;
    public float tailScaleMod = 1.0f;

    private float wingLeftTarget;
    private float wingRightTarget;

    /// <summary>
    /// Seconds since the last allowed clop, counted with Time.deltaTime rather than the horse's
    /// scaled time.
    /// </summary>
    private float clopSoundTimer = 0;

    public bool isTurkey = false;

    /// <summary>
    /// Verlet state for each tail: current and previous positions of an anchored root and one free
    /// tip. Velocity is implied by the difference between them.
    /// </summary>
    private Vector3[] oldPosTail = new Vector3[2];
    private Vector3[] posTail = new Vector3[2];

    private Vector3[] oldPosTail2 = new Vector3[2];
    private Vector3[] posTail2 = new Vector3[2];

    /// <summary>
    /// Neck verlet chain of three points: the root at neckObj, the joint where the head sits, and
    /// the head tip.
    /// </summary>
    private Vector3[] oldPosNeck = new Vector3[3];
    private Vector3[] posNeck = new Vector3[3];

    /// <summary>
    /// Rest length of each segment. Tail lengths come from restLenTailStart; neck lengths come from
    /// regularNeckLen, scaled while tiny or giant.
    /// </summary>
    private float[] restLenTail = new float[1];
    private float[] restLenTail2 = new float[1];

    public float restLenTailStart = 0.25f;

    private float[] restLenNeck = new float[2];
    public float regularNeckLen = 0.5f;

    /// <summary>
    /// Set by the first hoof press, which also moves the state to ACTIVE.
    /// </summary>
    public bool raceInputStarted = false;

    public PlayerTouchArea touchArea;
    public int winPlace = -1;

    /// <summary>
    /// Breed index compared against GameController.BREED_TYPE values to choose footprints and clop
    /// sounds.
    /// </summary>
    private int breedType = 0; 

    private Rigidbody2D rigid2D;

    /// <summary>
    /// Offsets passed to HorseHoof.SetAddForce on each press; the right side negates the sideways
    /// part.
    /// </summary>
    private float hoofReachDistFront = 0.35f;
    private float hoofSideDistFront = -0.2f;

    private Vector2 vel = new Vector2(0,0);

    //functions like a real wheel now
    private float torqueMod = 0.7f;
    /// <summary>
    /// Torque factor used by presses and bumps, copied from the solo or party value in
    /// SetPlayerNum.
    /// </summary>
    private float pushTorqueActive = pushTorqueStart;
    private float pushTorqueSolo = pushTorqueStart;
    private float pushTorqueParty = 0.3f;

    /// <summary>
    /// Weight set in SetRegularAngularDrag from the spin upgrade fraction minus stamina T, floored
    /// at 0. It moves solo bump spin from the strong multiplier toward the weak one.
    /// </summary>
    private float spinUpgradeLerp;

    /// <summary>
    /// Bump force multiplier for solo bumps, derived from the BUMP_DAMPING upgrade and stamina.
    /// </summary>
    private float upgradeBump = 3.0f;

    public LaserNose laserNoseObj;

    public int roseMultiplier = 1;
    /// <summary>
    /// Counted down with Time.deltaTime in UpdateRoseMult, not with the horse's scaled time.
    /// </summary>
    public float roseMultTimer = 0;
    public float roseMultTimeMax = 5.0f;

    private float roseHurtTimer = 0;

    /// <summary>
    /// Stamina level, from 0 when fresh up to staminaMax - 1 when tired; staminaTrackerDist is the
    /// race distance at which it next rises.
    /// </summary>
    public int staminaIndex;
    private float staminaTrackerDist;

    public SOUND_TYPE soundType;

    /// <summary>
    /// Run force factor copied from the solo or party value in SetPlayerNum.
    /// </summary>
    private float runSpeedModActive = 3.8f;
    private float runSpeedModSolo = 3.8f;
    private float runSpeedModParty = 3.0f;

    /// <summary>
    /// Base hoof push in local space: x is forward, y is sideways, and each hoof picks the sign of
    /// y.
    /// </summary>
    private Vector2 pushVec = new Vector2(7.0f,8.0f);

    /// <summary>
    /// Upward world force added on every update while boost runs.
    /// </summary>
    private float boostPushMod = 12.0f;
    private float boostFxTimer = 0;
    private float boostFxTimeMake = 0.1f;
    private float boostDirtMarkTimer = 0;
    
    private bool boostDirtMarkLeft = false;

    /// <summary>
    /// bumpTimer is a 0.5 second cooldown started by bumps and by CPU steering; while it runs, hoof
    /// presses only spin the horse. lastBumpTimer counts up from the last bump.
    /// </summary>
    private float bumpTime = 0.5f;
    private float bumpTimer = 0.0f;
    private float lastBumpTimer = 0;
    private float lastBumpLong = 1.5f;

    //touch special input glue
    private float touchedGlueTimeMax = 1.5f;
    /// <summary>
    /// Glue lasts this long after the last glue trigger enter.
    /// </summary>
    private float touchedGlueTimer = 0;

    //touch special input ice
    private float touchedIceTimeMax = 0.25f;
    /// <summary>
    /// Ice lasts this long and is refreshed on each trigger stay, so it ends shortly after the
    /// horse leaves the lake.
    /// </summary>
    private float touchedIceTimer = 0;

    private int touchFastCount = 0;
    private float touchFastTime = 0.5f;
    private float touchFastNextWait = 3.0f;

    private int hoofCount = 0;

    /// <summary>
    /// Wraps through 0 to 9, one step per hoof press, in DoHoofCount.
    /// </summary>
    private int hoofCountCrazy = 0;
    private int hoofCountRandCrazy = 10;

    private bool lastHoofLeft = true;
    
    /// <summary>
    /// Regular drag is restored after glue, ice and boost. linearDragStop stops the horse 1.5
    /// seconds after it finishes, and glue uses linearDragGlue.
    /// </summary>
    private float linearDrag = 0.9f;
    private float linearDragStop = 100;
    private float linearDragGlue = 4.0f;
    private float linearDragIce;

    private static float angularDragIce;

    /// <summary>
    /// Per-side speed of thrown dirt chunks, set high by each press on that side and decayed while
    /// ACTIVE.
    /// </summary>
    private float dirtChunkExplodeSpeedModLeft = 0.1f;
    private float dirtChunkExplodeSpeedModRight = 0.1f;

    private CircleCollider2D bodyCollider;

    /// <summary>
    /// Seconds left of invincibility and boost; pickups add to these values rather than reset them.
    /// </summary>
    private float invincibleActiveTime = 0;
    private float boostActiveTime = 0;

    private int finishLineFreebie = 0;

    private float shieldActiveTime = 0;

    /// <summary>
    /// Seconds left for each power. Each Update method counts its own value down with scaled time
    /// and runs its end branch once the value reaches zero.
    /// </summary>
    private float stompPowerLifetime = 0;
    private float tinyPowerLifetime = 0;
    private float giantPowerLifetime = 0;
    private float clawsPowerLifetime = 0;
    private float laserPowerLifetime = 0;
    private float bootiesPowerLifetime = 0;
    private float gobblePowerLifetime = 0;
    private float flyingPowerLifetime = 0;
    /// <summary>
    /// Shared countdown for the repeating actions of giant, claws, gobble, flying and the snow
    /// storm. Granting one of these, or the laser, resets it to 0 so the first action fires on the
    /// next update; powers that run together draw from this same timer.
    /// </summary>
    private float powerSubTimer = 0;
    /// <summary>
    /// Flipped after each claw, so successive SetClaw calls alternate between true and false.
    /// </summary>
    private bool powerBoolFlip = false;
    private float slowPowerLifetime = 0;
    /// <summary>
    /// Current shadow offset while flying, from 0 on the ground up to flyingOfsPosMax.
    /// </summary>
    private float flyingOfsPos = 0;

    /// <summary>
    /// Resting z captured in Awake; flight returns the body to it.
    /// </summary>
    private float startZ;

    public enum STATE_ITEM : int {
        NONE = 0,
        ROSE_BOUNCE,
        CARROT,
        OATS,
        BOXING_GLOVE,
        WATER,
        MAX,
    }

    /// <summary>
    /// Last item used, set by the Use methods and cleared on entering WAIT.
    /// </summary>
    private STATE_ITEM itemState;

    private enum STATE : int {
        INIT = 0,
        WAIT,
        ACTIVE,
        CROSSED_FINISH,
    };

    /// <summary>
    /// State time advances with scaled time; CROSSED_FINISH reads it to time the slide before the
    /// stop.
    /// </summary>
    private STATE currentState;
    private float currentStateTime = 0;

    /// <summary>
    /// Party checkpoint to reach next. It advances by checkpointIndex when triggered, so each
    /// checkpointIndex must equal its slot in raceGoals.
    /// </summary>
    public RaceCheckpoint raceTrackCurrentGoal = null;

    public RaceCheckpoint raceTrackGoalLastCrossed = null;

    /// <summary>
    /// Checkpoint after the one last touched, or the last checkpoint itself; party bumps turn the
    /// horse toward it.
    /// </summary>
    public RaceCheckpoint raceTrackPushTowardsGoal = null;

    public bool didNotFinish = false;

    //cpu control
    private bool cpuControlled = GameController.cpuTest;

    private float flyingSubTimeMax = 0.3f;

    private float giantDestroyTimeMax = 0.1f;

    private float clawsDestroyTimeMax = 0.4f;

    float crossFinishSlideTime = 1.5f;

    /// <summary>
    /// Multiplier on Time.deltaTime in GetScaledDeltaTime: 3.0 while slow is running and 1.0
    /// otherwise.
    /// </summary>
    private float horseTimeScale = 1.0f;

    //POWERUP DURATIONS
    private float invincibleAddTime = 7.0f;
    /// <summary>
    /// Pickups add these amounts to the remaining time, so two boost pickups in a row give 8
    /// seconds.
    /// </summary>
    private float boostAddTime = 4.0f;
    private float shieldAddTime = 7.0f;

    /// <summary>
    /// Caches components, points the horse up the screen, lays out hoof rest positions and seeds
    /// the tail and neck verlet points at rest. It then applies regular drag and upgrades, which
    /// need the rigidbody cached first.
    /// </summary>
    void Awake () {

        startZ = transform.position.z;

        rigid2D = gameObject.GetComponent<Rigidbody2D>();

        // Rotating by 90 degrees turns local +x, the forward axis of hoof offsets and relative
        // forces, to point along world +y.
        transform.eulerAngles = new Vector3(0, 0, 90);

        float hoofForward = 0;
        float hoofSide = hoofOffsetMod;

        // Front hooves sit on either side of the body centre; back hooves sit 1.2 units behind
        // them.
        hoofFrontLeft.origLocalPos = new Vector3(hoofForward, hoofSide, 0);
        hoofFrontRight.origLocalPos = new Vector3(hoofForward, -hoofSide, 0);

        float hoofBackMod = 1.2f;

        hoofBackLeft.origLocalPos = new Vector3(-hoofBackMod, hoofSide, 0);
        hoofBackRight.origLocalPos = new Vector3(-hoofBackMod, -hoofSide, 0);

        bodyCollider = GetComponent<CircleCollider2D>();

        // Each tail starts straight back from its anchor at rest length, with the old position
        // equal to the current one so it starts with no velocity.
        if (tailObj != null) {
            restLenTail[0] = restLenTailStart;

            posTail[0] = tailObj.transform.position;
            oldPosTail[0] = posTail[0];

            posTail[1] = tailObj.transform.position + new Vector3(-restLenTail[0], 0, 0);
            oldPosTail[1] = posTail[1];
        }

        if (tailObj2 != null) {
            restLenTail2[0] = restLenTailStart;

            posTail2[0] = tailObj2.transform.position;
            oldPosTail2[0] = posTail2[0];

            posTail2[1] = tailObj2.transform.position + new Vector3(-restLenTail2[0], 0, 0);
            oldPosTail2[1] = posTail2[1];
        }

        // Rest lengths must be set before the neck points are laid out from them; each segment is
        // placed along world +x from the previous point.
        ResetNeckVerlet();

        posNeck[0] = neckObj.transform.position;
        oldPosNeck[0] = posNeck[0];

        for (int i = 1; i < posNeck.Length; i++) {
            posNeck[i] = posNeck[i - 1] + new Vector3(restLenNeck[i - 1], 0, 0);
            oldPosNeck[i] = posNeck[i];
        }

        raceInputStarted = false;

        SetRegularLinearDrag();

        InitUpgrades();
    }

    /// <summary>
    /// Restores every neck segment to regularNeckLen; used when tiny or giant ends.
    /// </summary>
    private void ResetNeckVerlet() {

        for (int i = 0; i < restLenNeck.Length; i++) {
            restLenNeck[i] = regularNeckLen;
        }
    }

    /// <summary>
    /// Records the new state, zeroes its clock and applies entry effects. INIT shows the arrows;
    /// WAIT hides them and clears the item; ACTIVE shows them only in training or solo play;
    /// finishing cuts powers, restores time scale, makes the collider a trigger and sets drag.
    /// </summary>
    private void SetState(STATE newState) {

        currentState = newState;
        currentStateTime = 0;

        switch (currentState) {

            case STATE.INIT:
                ToggleHoofArrows(true);
                break;

            case STATE.WAIT:
                ToggleHoofArrows(false);
                ClearItemState();
                break;

            case STATE.ACTIVE:

                if (GameController.staticGC.TrainingActive() || GameController.staticGC.singlePlayer) {

                    ToggleHoofArrows(true);

                } else {

                    ToggleHoofArrows(false);
                }

                break;

            case STATE.CROSSED_FINISH:

                StopAllPowers();
                ResetTimeScale();

                bodyCollider.isTrigger = true;
                if (GameController.staticGC.singlePlayer) {
                    // A solo finish uses very high drag to stop almost at once; party uses light
                    // drag so the slide in Update can carry the horse.
                    rigid2D.drag = 10000;
                } else {
                    rigid2D.drag = 0.6f;
                }
                break;
        }
    }

    private void UpdateItems() {
    }

    private void ClearItemState() {

        itemState = STATE_ITEM.NONE;
    }

    /// <summary>
    /// Credits RoseBounceItem.roseGetAmount roses and gives one upward force of 20.
    /// </summary>
    public void UseRoseBounce() {

        itemState = STATE_ITEM.ROSE_BOUNCE;

        GameController.staticGC.AddRedRoseCollect(RoseBounceItem.roseGetAmount);

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioRedRoseGet);

        GetComponent<Rigidbody2D>().AddForce( new Vector2 (0, 20.0f));
    }

    /// <summary>
    /// Spawns a carrot attractor parented to the horse, so it follows the horse, with a lifetime of
    /// useTime.
    /// </summary>
    public void UseCarrots(float useTime) {

        itemState = STATE_ITEM.CARROT;

        CarrotAttractor carrotAttractorObj = Instantiate(GameController.staticGC.carrotAttractorCopy,
                                                                        transform.position, Quaternion.identity);
        carrotAttractorObj.gameObject.SetActive(true);
        carrotAttractorObj.transform.parent = transform;
        carrotAttractorObj.horsePlayer = this;
        carrotAttractorObj.lifetime = useTime;

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioWhip);
    }

    /// <summary>
    /// Spawns an active boxing glove at the horse's position; the glove is not parented to the
    /// horse.
    /// </summary>
    public void UseBoxingGlove() {

        itemState = STATE_ITEM.BOXING_GLOVE;

        BoxingGloveActive boxingGloveActive =
            Instantiate(GameController.staticGC.boxingGloveActiveCopy, transform.position, Quaternion.identity);
        boxingGloveActive.gameObject.SetActive(true);

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioRedRoseGet);
    }

    /// <summary>
    /// Adds boost time for UpdateBoost to act on, restores regular drag, clears nearby obstacles,
    /// and removes glue and ice so their per-frame drag stops.
    /// </summary>
    public void UseOats() {

        itemState = STATE_ITEM.OATS;

        boostActiveTime += itemOatsTimeMax;

        rigid2D.drag = linearDrag;

        DestroyObjectsAround( transform.position, boostExplodeRadius);

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioEatOats);

        ClearFootTouches();
    }

    /// <summary>
    /// Lowers stamina by one level, not below 0, then updates the HUD and the bump and angular drag
    /// values that depend on stamina. It restarts the distance count, so the next drop is a full
    /// staminaDecreaseDist away.
    /// </summary>
    public void UseWater() {

        itemState = STATE_ITEM.WATER;

        staminaIndex -= staminaWaterPlus;
        if (staminaIndex < 0) {
            staminaIndex = 0;
        }

        DestroyObjectsAround( transform.position, boostExplodeRadius);

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioDrinkWater);

        GameController.staticGC.raceHudSingle.SetStamina(staminaIndex);

        SetNewStaminaValues();
        staminaTrackerDist = GameController.staticGC.raceRunDist + staminaDecreaseDist;
    }

    private void SetRegularLinearDrag() {

        rigid2D.drag = linearDrag;
    }

    /// <summary>
    /// Sets angular drag from the spin upgrade and stamina, and stores spinUpgradeLerp for solo
    /// bump spin.
    /// </summary>
    private void SetRegularAngularDrag() {

        // spinUpgradeLerp is the spin level as a fraction of UpgradeMeter.upgradeMax minus stamina
        // T; it is floored at 0 but has no upper cap.
        spinUpgradeLerp = ((float)GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.SPIN_DAMPING])/UpgradeMeter.upgradeMax - GetStamina_T_value();

        if (spinUpgradeLerp < 0) {

            spinUpgradeLerp = 0;
        }

        float intendedMax = angularDragStart + angularDragUpgrade * GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.SPIN_DAMPING];

        // Example: with level 4 and stamina index 2, the max is 1.05 and T is 0.5, so the drag is
        // Lerp(0.25, 1.05, 0.5) = 0.65.
        float angularDragSet = Mathf.Lerp(angularDragMin, intendedMax, 1.0f - GetStamina_T_value());

        rigid2D.angularDrag = angularDragSet;

        if (GameController.DebugLog) {
            Debug.Log( " rigid2D.angularDrag " + rigid2D.angularDrag + " upgrade index " + GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.SPIN_DAMPING] + " stamina T " + GetStamina_T_value() );
        }
    }

    private void SetNextStaminaDist() {

        staminaTrackerDist = GameController.staticGC.raceRunDist + staminaDecreaseDist;
    }

    /// <summary>
    /// Re-derives the bump multiplier and angular drag from stamina; it is called after each
    /// staminaIndex change.
    /// </summary>
    private void SetNewStaminaValues() {

        float intendedMax = upgradeBumpStart - upgradeBumpUpgrade * GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.BUMP_DAMPING];

        // Full stamina gives intendedMax and a tired horse (T = 1) gives bumpMax 3.0; level 5 at
        // index 2 gives Lerp(3.0, 2.5, 0.5) = 2.75.
        float upgradeBumpTarget = Mathf.Lerp(bumpMax, intendedMax, 1.0f - GetStamina_T_value());
        upgradeBump = upgradeBumpTarget;

        if (GameController.DebugLog) {
            Debug.Log( " bump upgrade, material bounciness " + rigid2D.GetComponent<Collider2D>().sharedMaterial.bounciness + " bumpMod " + upgradeBump + " stamina T " + GetStamina_T_value() );
        }

        SetRegularAngularDrag();
    }

    /// <summary>
    /// Zeroes stamina and updates the HUD; skipped when no GameController instance exists yet.
    /// </summary>
    private void ClearStamina() {

        if (GameController.staticGC != null) {
            staminaIndex = 0;
            GameController.staticGC.raceHudSingle.SetStamina(staminaIndex);
        }
    }

    /// <summary>
    /// Maps stamina index 0 to 4 onto 0 to 1; index 3 gives 0.75.
    /// </summary>
    private float GetStamina_T_value() {

        return (float)staminaIndex/(staminaMax - 1);
    }

    /// <summary>
    /// In solo races, once raceRunDist passes the tracker, stamina rises one level, capped at
    /// staminaMax - 1, and the next threshold is set staminaDecreaseDist further on. At most one
    /// level is gained per frame.
    /// </summary>
    private void UpdateStamina() {

        if (GameController.staticGC.singlePlayer && GameController.staticGC.raceRunDist > staminaTrackerDist) {

            staminaIndex++;

            if (staminaIndex >= staminaMax - 1) {
                staminaIndex = staminaMax - 1;
            }

            GameController.staticGC.raceHudSingle.SetStamina(staminaIndex);

            SetNewStaminaValues();
            staminaTrackerDist = GameController.staticGC.raceRunDist + staminaDecreaseDist;
        }
    }

    /// <summary>
    /// Applies stored upgrade levels. Apart from the stamina reset, everything here runs only for
    /// solo races that have a GameController and a finish creeper.
    /// </summary>
    public void InitUpgrades() {

        ClearStamina();

        if (GameController.staticGC != null && GameController.staticGC.finishLineCreeper != null && GameController.staticGC.singlePlayer) {

            SetNextStaminaDist();

            GameController.staticGC.finishLineCreeper.creepSpeed = finishCreepSpeedStart - finishCreepSpeedUpgrade * GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.FINISH_CREEPER];

            // The deflation level is subtracted directly from PowerupButton.inflationMax.
            PowerupButton.inflation = PowerupButton.inflationMax - GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.DEFLATION];

            SetRegularAngularDrag();

            // Sets the full-stamina bump multiplier directly; SetNewStaminaValues later blends it
            // with stamina.
            upgradeBump = upgradeBumpStart - upgradeBumpUpgrade * GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.BUMP_DAMPING];

            if (GameController.DebugLog) {
                Debug.Log( " bump upgrade, material bounciness " + rigid2D.GetComponent<Collider2D>().sharedMaterial.bounciness + " bumpMod " + upgradeBump );
            }

            if (GameController.staticGC.singlePlayer) {
                if (roseMagnet == null) {
                    roseMagnet = Instantiate( GameController.staticGC.roseMagnetCopy, transform.position, Quaternion.identity);
                    roseMagnet.gameObject.SetActive(true);
                    roseMagnet.transform.parent = transform;
                }
                roseMagnet.horseParent = this;
            }

            float magnetSizeToSet = GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.ROSE_MAGNET];

            SetMagnetSize(magnetSizeToSet);
        }
    }

    private void SetMagnetSize(float magnetSize) {

        if (magnetSize > magnetSizeStartMin) {
            roseMagnet.ToggleArt(true);

            roseMagnet.SetSize( magnetSizeStart + magnetSizeUpgrade * magnetSize);
        } else {
            roseMagnet.ToggleArt(false);

            roseMagnet.SetSize( magnetSizeStartMin );

            magnetSize = magnetSizeStartMin;
        }
    }

    /// <summary>
    /// Cuts active timers to 0.1 instead of 0, so each Update method still runs its own end branch
    /// on a later frame and restores scale, collider, drag, booties or time scale. The laser object
    /// is destroyed directly, and the sand and snow storms are turned off.
    /// </summary>
    public void StopAllPowers() {

        if (boostActiveTime > 0) {
            boostActiveTime = 0.1f;
        }

        if (invincibleActiveTime > 0) {
            invincibleActiveTime = 0.1f;
        }

        if (stompPowerLifetime > 0) {
            stompPowerLifetime = 0.1f;
        }

        if (tinyPowerLifetime > 0) {
            tinyPowerLifetime = 0.1f;
        }

        if (giantPowerLifetime > 0) {
            giantPowerLifetime = 0.1f;
        }

        if (clawsPowerLifetime > 0) {
            clawsPowerLifetime = 0.1f;
        }

        if (slowPowerLifetime > 0) {
            slowPowerLifetime = 0.1f;
        }

        if (flyingPowerLifetime > 0) {
            flyingPowerLifetime = 0.1f;
        }

        if (gobblePowerLifetime > 0) {
            gobblePowerLifetime = 0.1f;
        }

        if (bootiesPowerLifetime > 0) {
            bootiesPowerLifetime = 0.1f;
        }

        if (laserNoseObj != null) {
            Destroy( laserNoseObj.gameObject );
            laserNoseObj = null;
        }

        DreidelObj.StopAll(true);

        SandStorm.staticThis.TurnOff();
        SnowStorm.staticThis.TurnOff();
    }

    public bool BoostIsActive() {

        return boostActiveTime > 0;
    }

    /// <summary>
    /// True during the last 2 seconds of boost.
    /// </summary>
    public bool BoostIsEnding() {

        return boostActiveTime > 0 && boostActiveTime < 2.0f;
    }

    public void GetsStomp(float useTime) {

        stompPowerLifetime = useTime;
    }

    public bool StompPowerActive() {

        return stompPowerLifetime > 0;
    }

    public void GetsTiny(float useTime) {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioShrink);

        tinyPowerLifetime = useTime;
    }

    /// <summary>
    /// Resetting powerSubTimer makes UpdateGiant clear obstacles on the very next update.
    /// </summary>
    public void GetsGiant(float useTime) {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioGrow);

        giantPowerLifetime = useTime;
        powerSubTimer = 0;
    }

    public void GetsClaws(float useTime) {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioRhinoNoise[0]);

        clawsPowerLifetime = useTime;

        powerSubTimer = 0;
    }

    /// <summary>
    /// Replaces any existing laser nose with a new one owned by this horse.
    /// </summary>
    public void GetsLaserNose(float useTime) {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioLaserNoseStart);

        laserPowerLifetime = useTime;

        powerSubTimer = 0;

        if (laserNoseObj != null) {
            Destroy( laserNoseObj.gameObject );
        }

        laserNoseObj = Instantiate( GameController.staticGC.laserNoseCopy, transform.position, Quaternion.identity);
        laserNoseObj.ownerHorse = this;
        laserNoseObj.StartGameplay();
    }

    /// <summary>
    /// Starts the slow power; UpdateSlow sets the two time scales while it runs.
    /// </summary>
    public void GetsSlow(float useTime) {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioTimeSlowDown);

        slowPowerLifetime = useTime;
    }

    public void GetSandStormPower() {

        SandStorm.staticThis.TurnOn();

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioSandStorm);
    }

    public void GetSnowStormPower() {

        SnowStorm.staticThis.TurnOn();

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioSnowStorm);
    }

    public void GetFeatherStormPower() {

        FeatherStorm.staticThis.TurnOn();

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioFeatherStorm);
    }

    public bool FlyingPowerActive() {

        return flyingPowerLifetime > 0;
    }

    /// <summary>
    /// Makes the body collider a trigger, so it stops producing collision contacts while flying;
    /// UpdateFlyingPower turns it back when the time runs out. Flight starts from zero height.
    /// </summary>
    public void GetFlyingPower(float useTime) {

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioTurkeyFlyStart);

        flyingPowerLifetime = useTime;

        bodyCollider.isTrigger = true;

        powerSubTimer = 0;

        flyingOfsPos = 0;
    }

    public void GetGobbleBlast(float useTime) {

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioSuperGobble);

        gobblePowerLifetime = useTime;

        powerSubTimer = 0;
    }

    public void GetBootiesPower(float useTime) {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBootiesStart);

        bootiesPowerLifetime = useTime;

        TurnOnBooties();
    }

    /// <summary>
    /// Both booties are toggled when the left one is assigned; horses without booties skip this.
    /// </summary>
    private void TurnOnBooties() {

        if (bootieLeft != null) {
            bootieLeft.gameObject.SetActive(true);
            bootieRight.gameObject.SetActive(true);
        }
    }

    private void TurnOffBooties() {

        if (bootieLeft != null) {
            bootieLeft.gameObject.SetActive(false);
            bootieRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns two chomp teeth objects at the horse's position.
    /// </summary>
    public void GetChompPower() {

        Vector3 chompTeethSpawnPos = transform.position;
        Vector3 staticSpawnPos = new Vector3(1.0f, 0, 0);

        Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, transform.eulerAngles.z) * staticSpawnPos;
        chompTeethSpawnPos = transform.position + newEnvXcomponent;

        ChompTeethObj chompObj = Instantiate( GameController.staticGC.chompTeethCopy, transform.position, Quaternion.identity);

        chompTeethSpawnPos = transform.position;

        chompObj = Instantiate( GameController.staticGC.chompTeethCopy, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Spawns a dreidel owned by this horse at its position and starts its sounds.
    /// </summary>
    public void GetDreidelPower() {

        Vector3 dreidelSpawnPos = transform.position;
        Vector3 staticSpawnPos = new Vector3(1.0f, 0, 0);

        Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, transform.eulerAngles.z) * staticSpawnPos;
        dreidelSpawnPos = transform.position + newEnvXcomponent;

        DreidelObj dreidelObjCopy = Instantiate( GameController.staticGC.dreidelCopy, transform.position, Quaternion.identity);
        dreidelObjCopy.ownerHorse = this;
        dreidelObjCopy.StartSounds();
    }

    public void GetsInviciblePowerup() {

        invincibleActiveTime += invincibleAddTime;
    }

    /// <summary>
    /// Asks the current race track to explode objects within explodeRadius of newPos.
    /// </summary>
    public void DestroyObjectsAround(Vector3 newPos, float explodeRadius) {

        GameController.staticGC.RaceTrackCurrent().ExplodeObjs(newPos, explodeRadius);
    }

    /// <summary>
    /// Plays the blast, clears glue and ice, and sprays four explosion effects, each within a unit
    /// of the body and launched along its own offset, then clears the area around the horse.
    /// </summary>
    public void PowerupExplode() {

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion);

        ClearFootTouches();

        float fxSpread = 1.0f;
        Vector3 fxOfsPos;
        Vector3 fxWorldPos;

        for (int i = 0; i < 4; ++i) {

            fxOfsPos = new Vector3(Random.Range(-fxSpread, fxSpread), Random.Range(-fxSpread, fxSpread), 0);
            fxWorldPos = fxOfsPos + transform.position;

            FxSpawnHelp.staticThis.startDir = fxOfsPos;
            FxContainer.staticThis.explosionList.Spawn(fxWorldPos);
        }

        DestroyObjectsAround(transform.position, boostExplodeRadius);

    }

    public void GetsBoostPowerup() {

        boostActiveTime += boostAddTime;

        rigid2D.drag = linearDrag;

        DestroyObjectsAround( transform.position, boostExplodeRadius);

        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBoost);

        //boost clears glue and ice
        ClearFootTouches();
    }

    public void GetsShieldPowerup() {

        shieldActiveTime += shieldAddTime;
    }

    public void GetsFinishLineFreebiePowerup() {
    }

    public bool CrossedFinish() {

        return currentState == STATE.CROSSED_FINISH;
    }

    /// <summary>
    /// Both arrows follow the presence of the left arrow.
    /// </summary>
    public void ToggleHoofArrows(bool toggle) {

        if (hoofArrowLeft != null) {
            hoofArrowLeft.gameObject.SetActive(toggle);
            hoofArrowRight.gameObject.SetActive(toggle);
        }
    }

    /// <summary>
    /// Should run before racing, since it picks the solo or party run force and torque.
    /// </summary>
    public void SetPlayerNum(int newPlayerNum) {

        didNotFinish = false;
        playerNum = newPlayerNum;

        int displayNum = playerNum + 1;
        // Shows playerNum + 1, so player 0 reads 1 and is named Player 1.
        playerNumText.GetComponent<TextMesh>().text = "" + displayNum;

        playerName = "Player " + playerNumText.GetComponent<TextMesh>().text;

        runSpeedModActive = (GameController.staticGC.singlePlayer ? runSpeedModSolo : runSpeedModParty);

        pushTorqueActive = (GameController.staticGC.singlePlayer ? pushTorqueSolo : pushTorqueParty);
    }

    public void PrepForRace()
    {
        SetState(STATE.WAIT);
    }

    public void SetFirstGoal(RaceCheckpoint firstGoal) {

        raceTrackCurrentGoal = firstGoal;
    }

    /// <summary>
    /// Moves src toward zero by decelV per scaled second without crossing zero; 0.5 with decelV 10
    /// and a 0.016 second step gives 0.34, and 0.1 gives 0.
    /// </summary>
    private float DecelValue(float src, float decelV) {

        if (src > 0) {

            src -= GetScaledDeltaTime() * decelV;

            if (src < 0) {

                src = 0;
            }

        } else if (src < 0) {

            src += GetScaledDeltaTime() * decelV;

            if (src > 0) {

                src = 0;
            }
        }

        return src;
    }

    /// <summary>
    /// Editor lines for the first tail segment and the neck segments, for inspecting the verlet
    /// chains.
    /// </summary>
    void OnDrawGizmos() {

        Gizmos.DrawLine(posTail[0], posTail[1]);

        bool pinkColor = true;
        for(int i = 1; i < posNeck.Length; i++) {

            Gizmos.DrawLine(posNeck[i - 1], posNeck[i]);

            if (pinkColor) {
                Gizmos.color = new Color( 1, 0, 0 );
            } else {
                Gizmos.color = new Color( 1, 1, 1 );
            }

            pinkColor = !pinkColor;
        }

        Gizmos.color = new Color( 1, 1, 1 );
    }

    /// <summary>
    /// Verlet step: each point moves by its last displacement, and damping 1 keeps all of it. The
    /// constraint pass that follows pulls the points back into shape.
    /// </summary>
    void VerletTail() {

        float damping = 1.0f;

        for(int i = 0; i < posTail.Length; i++) {

            Vector3 temp = posTail[i];
            posTail[i] = posTail[i] + damping * (posTail[i] - oldPosTail[i]);
            oldPosTail[i] = temp;
        }
    }

    void VerletTail2() {

        float damping = 1.0f;

        for(int i = 0; i < posTail2.Length; i++) {

            Vector3 temp = posTail2[i];
            posTail2[i] = posTail2[i] + damping * (posTail2[i] - oldPosTail2[i]);
            oldPosTail2[i] = temp;
        }
    }

    /// <summary>
    /// Brings an angle into 0 to 360 by adding or subtracting 360 up to five times in each
    /// direction; -30 becomes 330 and 400 becomes 40, while values more than five turns out stay
    /// partly unwrapped.
    /// </summary>
    private float WrapAngle(float testAng) {

        int testCount = 5;
        int currentCount = 0;

        while( testAng < 0 && currentCount < testCount) {

            testAng += 360.0f;
            currentCount++;
        }

        currentCount = 0;

        while( testAng > 360.0f && currentCount < testCount) {

            testAng -= 360.0f;
            currentCount++;
        }

        return testAng;
    }

    /// <summary>
    /// Stops powers, clears the shared mark effect pools, turns off all three storms and resets
    /// stamina.
    /// </summary>
    public void CleanUp() {

        if (GameController.DebugLog) {
            Debug.Log(this + " horse player CleanUp");
        }

        StopAllPowers();

        if (GameController.staticGC.dirtMarkFxList != null) {
            GameController.staticGC.dirtMarkFxList.CleanUp(GameController.staticGC.dirtMarkFxList.gameObject);
        }

        if (GameController.staticGC.tableMarkFxList != null) {
            GameController.staticGC.tableMarkFxList.CleanUp(GameController.staticGC.tableMarkFxList.gameObject);
        }

        if (GameController.staticGC.turkeyPrintFxList != null) {
            GameController.staticGC.turkeyPrintFxList.CleanUp(GameController.staticGC.turkeyPrintFxList.gameObject);
        }

        if (GameController.staticGC.glueMarkFxList != null) {
            GameController.staticGC.glueMarkFxList.CleanUp(GameController.staticGC.glueMarkFxList.gameObject);
        }

        SandStorm.staticThis.TurnOff();
        SnowStorm.staticThis.TurnOff();
        FeatherStorm.staticThis.TurnOff();

        ClearStamina();
    }

    //pos[1] is draggable, pos[0] is anchored
    void SatisfyConstraintsTail() { 

        // Re-pins the root to the tail anchor each call, so the constraint moves made to it last
        // frame do not carry over.
        posTail[0] = tailObj.transform.position;

        int i = 0;
        int j = 1;

        Vector2 d = new Vector2(posTail[j].x - posTail[i].x, posTail[j].y - posTail[i].y);

        float magV = d.magnitude;

        // Angle of the tail relative to straight back from the body, wrapped to 0 to 360, so 0
        // means the tail trails directly behind.
        float tailNeckAng = 180.0f + Mathf.Rad2Deg * Mathf.Atan2(d.y, d.x) - transform.eulerAngles.z;
        tailNeckAng = WrapAngle(tailNeckAng);

        Vector3 predictPos = new Vector3(0.01f, 0, 0);

        Vector3 pNormal = Quaternion.Euler(0, 0, 180 + transform.eulerAngles.z) * predictPos;

        float straightClamp = 80;

        // When the tail is more than 80 degrees either side of straight back, the tip is nudged
        // 0.01 backward along the body each frame, bending the tail back toward trailing.
        if (tailNeckAng > straightClamp && tailNeckAng < 180) {

            posTail[j] = posTail[j] + pNormal;

        } else if (tailNeckAng >= 180 && tailNeckAng < 360 - straightClamp) {

            posTail[j] = posTail[j] + pNormal;
        }

        if (!isTurkey) {

            // The tail art stretches in x with the segment length: a length of 0.25 gives 0.75
            // times tailScaleMod.
            tailObj.transform.localScale = new Vector3(tailScaleMod * (0.5f + magV), tailScaleMod, 1);
        }

        for (int k = 0; k < posTail.Length - 1; k++) {

            Vector3 d2 = posTail[k] - posTail[k + 1];
            d2.z = 0;
            float magTail = Mathf.Sqrt(Vector3.Dot(d2, d2));
            
            if (magTail != 0) {
                float limitTT = restLenTail[k] + 2.0f;
                // Stretched more than 2 units past rest, for example after a jump in position, the
                // tip snaps to rest length straight behind, with old equal to new so its velocity
                // is zeroed.
                if (magTail > limitTT) {

                    magTail = restLenTail[k];

                    Vector3 envXcomponent = new Vector3(magTail, 0, 0);

                    Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, 180 + transform.eulerAngles.z) * envXcomponent;

                    d2 = newEnvXcomponent;
                    posTail[k + 1] = posTail[k] + d2;

                    oldPosTail[k + 1] = posTail[k + 1];

                } else {

                    // Otherwise each end moves half of difference times the gap toward the other.
                    // Points 0.35 apart with rest 0.25 give difference 0.4, so each end moves 20%
                    // and the gap becomes 0.21.
                    float difference = (magTail - restLenTail[k])/restLenTail[k];

                    if (difference != 0) {

                        Vector3 translate = 0.5f * difference * d2;

                        posTail[k] = posTail[k] - translate;
                        posTail[k + 1] = posTail[k + 1] + translate;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the tail art angle to the segment direction plus 180 degrees.
    /// </summary>
    private void AttachArtToVerletTail() {

        Vector2 posForward = new Vector2(posTail[1].x - posTail[0].x, posTail[1].y - posTail[0].y);

        tailObj.transform.eulerAngles = new Vector3(0, 0, 180 + Mathf.Rad2Deg * Mathf.Atan2(posForward.y, posForward.x));
    }

    //pos[1] is draggable, pos[0] is anchored
    void SatisfyConstraintsTail2() { 

        // Uses the same rules as SatisfyConstraintsTail, applied to the second tail's points and
        // art.
        posTail2[0] = tailObj2.transform.position;

        int i = 0;
        int j = 1;

        Vector2 d = new Vector2(posTail2[j].x - posTail2[i].x, posTail2[j].y - posTail2[i].y);

        float magV = d.magnitude;

        float tailNeckAng = 180.0f + Mathf.Rad2Deg * Mathf.Atan2(d.y, d.x) - transform.eulerAngles.z;
        tailNeckAng = WrapAngle(tailNeckAng);

        Vector3 predictPos = new Vector3(0.01f, 0, 0);

        Vector3 pNormal = Quaternion.Euler(0, 0, 180 + transform.eulerAngles.z) * predictPos;

        float straightClamp = 80;

        if (tailNeckAng > straightClamp && tailNeckAng < 180) {

            posTail2[j] = posTail2[j] + pNormal;

        } else if (tailNeckAng >= 180 && tailNeckAng < 360 - straightClamp) {

            posTail2[j] = posTail2[j] + pNormal;
        }

        if (!isTurkey) {

            tailObj2.transform.localScale = new Vector3(tailScaleMod * (0.5f + magV), tailScaleMod, 1);
        }

        for (int k = 0; k < posTail2.Length - 1; k++) {

            Vector3 d2 = posTail2[k] - posTail2[k + 1];
            d2.z = 0;
            float magTail = Mathf.Sqrt(Vector3.Dot(d2, d2));

            if (magTail != 0) {
                float limitTT = restLenTail2[k] + 2.0f;
                if (magTail > limitTT) {

                    magTail = restLenTail2[k];

                    Vector3 envXcomponent = new Vector3(magTail, 0, 0);

                    Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, 180 + transform.eulerAngles.z) * envXcomponent;

                    d2 = newEnvXcomponent;
                    posTail2[k + 1] = posTail2[k] + d2;

                    oldPosTail2[k + 1] = posTail2[k + 1];

                } else {

                    float difference = (magTail - restLenTail2[k])/restLenTail2[k];

                    if (difference != 0) {

                        Vector3 translate = 0.5f * difference * d2;

                        posTail2[k] = posTail2[k] - translate;
                        posTail2[k + 1] = posTail2[k + 1] + translate;
                    }
                }
            }
        }
    }

    private void AttachArtToVerletTail2() {

        Vector2 posForward = new Vector2(posTail2[1].x - posTail2[0].x, posTail2[1].y - posTail2[0].y);

        tailObj2.transform.eulerAngles = new Vector3(0, 0, 180 + Mathf.Rad2Deg * Mathf.Atan2(posForward.y, posForward.x));
    }

    /// <summary>
    /// Same inertia-only verlet step as the tails, applied to the three neck points.
    /// </summary>
    void VerletNeck() {

        float damping = 1.0f;

        for(int i = 0; i < posNeck.Length; i++) {

            Vector3 temp = posNeck[i];
            posNeck[i] = posNeck[i] + damping * (posNeck[i] - oldPosNeck[i]);
            oldPosNeck[i] = temp;
        }
    }

    /// <summary>
    /// Pins the root to neckObj. For each segment it measures the angle against a running rotation
    /// and nudges bends past 40 degrees forward by 0.02; it then applies the tail's stretch rules,
    /// snapping forward along the body instead of backward.
    /// </summary>
    void SatisfyConstraintsNeck() { 

        posNeck[0] = neckObj.transform.position;

        int i = 0;
        int j = 1;

        float curRot = transform.eulerAngles.z;

        for(int p = 0; p < posNeck.Length - 1; p++) {

            Vector2 d = new Vector2(posNeck[j].x - posNeck[i].x, posNeck[j].y - posNeck[i].y);

            float magV = d.magnitude;

            float tailNeckAng = Mathf.Rad2Deg * Mathf.Atan2(d.y, d.x) - curRot;
            tailNeckAng = WrapAngle(tailNeckAng);

            Vector3 predictPos = new Vector3(0.02f, 0, 0);

            Vector3 pNormal = Quaternion.Euler(0, 0, curRot) * predictPos;

            float straightClamp = 40;

            if (tailNeckAng > straightClamp && tailNeckAng < 180) {

                posNeck[j] = posNeck[j] + pNormal;

            } else if (tailNeckAng >= 180 && tailNeckAng < 360 - straightClamp) {

                posNeck[j] = posNeck[j] + pNormal;
            }

            j++;
            i++;

            // Adding the bend makes the next segment's angle relative to the segment before it,
            // not to the body.
            curRot += tailNeckAng;
        }

        for(int i2 = 0; i2 < posNeck.Length - 1; i2++) {

            Vector3 d2 = posNeck[i2] - posNeck[i2 + 1];
            d2.z = 0;
            float magTail = Mathf.Sqrt(Vector3.Dot(d2, d2));

            if (magTail != 0) {
                float limitTN = restLenNeck[i2] + 2.0f;
                if (magTail > limitTN) {

                    magTail = restLenNeck[i2];

                    Vector3 envXcomponent = new Vector3(magTail, 0, 0);

                    Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, transform.eulerAngles.z) * envXcomponent;

                    d2 = newEnvXcomponent;
                    posNeck[i2 + 1] = posNeck[i2] + d2;

                    oldPosNeck[i2 + 1] = posNeck[i2 + 1];

                } else {

                    float difference = (magTail - restLenNeck[i2])/restLenNeck[i2];

                    if (difference != 0) {

                        Vector3 translate = 0.5f * difference * d2;

                        posNeck[i2] = posNeck[i2] - translate;
                        posNeck[i2 + 1] = posNeck[i2 + 1] + translate;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The neck art follows segment 0 to 1 and the head art follows segment 1 to 2; the head sits
    /// at the middle point and keeps its own z.
    /// </summary>
    private void AttachArtToVerletNeck() {

        int n = 1;
        Vector2 posForward = new Vector2(posNeck[n].x - posNeck[n - 1].x, posNeck[n].y - posNeck[n - 1].y);
        neckObj.transform.eulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * Mathf.Atan2(posForward.y, posForward.x));
        n++;
        posForward = new Vector2(posNeck[n].x - posNeck[n - 1].x, posNeck[n].y - posNeck[n - 1].y);
        headObj.transform.eulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * Mathf.Atan2(posForward.y, posForward.x));
        headObj.transform.position = new Vector3(posNeck[n - 1].x, posNeck[n - 1].y, headObj.transform.position.z);
    }

    /// <summary>
    /// Counts tiny down; at the end it restores full scale and neck length, and while it runs it
    /// keeps the horse small.
    /// </summary>
    void UpdateTiny() {

        if (tinyPowerLifetime > 0) {

            tinyPowerLifetime -= GetScaledDeltaTime();

            if (tinyPowerLifetime <= 0) {
                transform.localScale = new Vector3(fullSizeScale, fullSizeScale, 1);
                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioGrow);
                ResetNeckVerlet();

            } else {

                // The scale check makes the shrink happen once, on the first update of the power;
                // neck segments become 0.5 × 0.6 = 0.3.
                if (transform.localScale.x > tinyScale) {
                    transform.localScale = new Vector3(tinyScale, tinyScale, 1);
                    for(int i = 0; i < restLenNeck.Length; i++) {
                        restLenNeck[i] = regularNeckLen * tinyScaleChange;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Sends seven sound waves along the facing direction. Wave i sits i + 1.25 units ahead with
    /// scale 1 + 0.15i and clears a radius of scale + 1.5, so the first is at 1.25 with radius 2.5
    /// and the last at 7.25 with radius 3.4.
    /// </summary>
    void GobbleExplode(Vector3 stompPos) {

        Vector3 envXcomponent = new Vector3(1.0f, 0);

        Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, transform.eulerAngles.z) * envXcomponent;

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioSuperGobble);
        
        float gobbleRandMod = 0.01f;

        // FxSpawnHelp holds shared spawn settings; they are cleared before the loop and after each
        // wave's spawn, so no setting carries into the next spawn.
        FxSpawnHelp.staticThis.Clear();

        for(int i = 0; i < 7; i++) {
            
            Vector3 stompRandOfsPos = new Vector3(Random.Range(-gobbleRandMod, gobbleRandMod), Random.Range(-gobbleRandMod, gobbleRandMod), 0);
            Vector3 stompOfsPos = stompRandOfsPos + (i + 1.25f) * newEnvXcomponent + stompPos;
            
            FxSpawnHelp.staticThis.explodeSpeedMod = 1.0f;
            FxSpawnHelp.staticThis.startDir = newEnvXcomponent;
            FxSpawnHelp.staticThis.scaleMod = i * 0.15f + 1.0f;
            FxContainer.staticThis.soundWaveList.Spawn(stompOfsPos);

            //half size of self + scale mod
            float surroundRad = FxSpawnHelp.staticThis.scaleMod + 1.5f;
            
            FxSpawnHelp.staticThis.Clear();

            DestroyObjectsAround(stompOfsPos, surroundRad);
        }
    }

    /// <summary>
    /// Fires a gobble burst when the shared timer runs out, then every 2 scaled seconds while the
    /// power lasts.
    /// </summary>
    void UpdateGobblePower() {

        if (gobblePowerLifetime > 0) {

            powerSubTimer -= GetScaledDeltaTime();

            if (powerSubTimer <= 0) {

                powerSubTimer = gobbleSubTimeMax;

                GobbleExplode(transform.position);
            }

            gobblePowerLifetime -= GetScaledDeltaTime();
        }
    }

    /// <summary>
    /// Keeps a flying horse under the speed cap, raises and shrinks it with a shadow offset, drops
    /// feathers and keeps it within x limits, then lands it when the time runs out.
    /// </summary>
    void UpdateFlyingPower() {

        if (flyingPowerLifetime > 0) {
            if (rigid2D.velocity.magnitude > maxFlyingSpeed) {
                rigid2D.velocity = maxFlyingSpeed * rigid2D.velocity.normalized;
            }

            float wingFlapSpeed = 0.01f;

            // While more than flyingPowerTime - 1 seconds remain (the first second when useTime
            // equals flyingPowerTime), the body eases 1% per frame toward 90 degrees, facing up
            // the track.
            if (flyingPowerLifetime > flyingPowerTime - 1.0f) {
                float angleLower = Mathf.Lerp(transform.eulerAngles.z, 90, wingFlapSpeed);

                transform.eulerAngles = new Vector3(0, 0, angleLower);
            }

            powerSubTimer -= GetScaledDeltaTime();
            if (powerSubTimer <= 0) {

                powerSubTimer = flyingSubTimeMax;

                FxSpawnHelp.staticThis.Clear();

                float fxSpread = 1.0f;
                Vector3 fxRandLocalPos = new Vector3(Random.Range(-fxSpread, fxSpread), Random.Range(-fxSpread, fxSpread), 0);
                Vector3 fxRandWorldPos = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0) + transform.position;

                FxSpawnHelp.staticThis.startDir = fxRandLocalPos;

                FxContainer.staticThis.featherBlackList.Spawn(fxRandWorldPos);
            }

            // Above 0.5 seconds left, the horse rises 10% per frame toward flyingZ and scales with
            // the shadow offset. In the last 0.5 seconds it sinks 20% per frame back toward startZ
            // and full size.
            if (flyingPowerLifetime > 0.5f) {

                float elevDampTargetChange = 0.1f;

                transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Lerp(transform.position.z, flyingZ, elevDampTargetChange));

                flyingOfsPos = Mathf.Lerp(flyingOfsPos, flyingOfsPosMax, elevDampTargetChange);

                // At an offset of 1.0 out of a max of 2.0, the scale is halfway between the two
                // sizes, 0.725.
                float shrinkLerp = flyingOfsPos/flyingOfsPosMax;

                shadowObj.transform.position = new Vector3(flyingOfsPos * 0.5f, -flyingOfsPos, 0) + transform.position;
                transform.localScale = new Vector3(Mathf.Lerp(fullSizeScale, flyingScale, shrinkLerp), Mathf.Lerp(fullSizeScale, flyingScale, shrinkLerp), 1);
            } else {

                float elevDampTargetChange = 0.2f;

                transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Lerp(transform.position.z, startZ, elevDampTargetChange));

                flyingOfsPos = Mathf.Lerp(flyingOfsPos, 0, elevDampTargetChange);

                float shrinkLerp = 1.0f - flyingOfsPos/flyingOfsPosMax;

                shadowObj.transform.position = new Vector3(flyingOfsPos * 0.5f, -flyingOfsPos, 0) + transform.position;
                transform.localScale = new Vector3(Mathf.Lerp(flyingScale, fullSizeScale, shrinkLerp), Mathf.Lerp(flyingScale, fullSizeScale, shrinkLerp), 1);
            }

            // With collisions off while flying, x is clamped to ±4.5, and touching either edge
            // eases the body toward 90 degrees.
            float xLimitLeft = -4.5f;
            float xLimitRight = 4.5f;

            if (transform.position.x < xLimitLeft) {

                transform.position = new Vector3(xLimitLeft, transform.position.y, transform.position.z);

                float angleLower = Mathf.Lerp(transform.eulerAngles.z, 90, wingFlapSpeed);

                transform.eulerAngles = new Vector3(0, 0, angleLower);
            }

            if (transform.position.x >= xLimitRight) {

                transform.position = new Vector3(xLimitRight, transform.position.y, transform.position.z);

                float angleRaise = Mathf.Lerp(transform.eulerAngles.z, 90, wingFlapSpeed);

                transform.eulerAngles = new Vector3(0, 0, angleRaise);
            }

            flyingPowerLifetime -= GetScaledDeltaTime();

            // Landing restores the solid collider, z, scale and shadow, then clears obstacles
            // around the landing spot.
            if (flyingPowerLifetime <= 0) {

                bodyCollider.isTrigger = false;
                transform.position = new Vector3(transform.position.x, transform.position.y, startZ);

                transform.localScale = new Vector3(fullSizeScale, fullSizeScale, 1);
                shadowObj.transform.position = transform.position;

                DestroyObjectsAround(transform.position, boostExplodeRadius);
            }
        }
    }

    /// <summary>
    /// While booties last, eases the body 3% per frame toward 90 degrees, and hides the booties
    /// when the time runs out.
    /// </summary>
    void UpdateBooties() {

        if (bootiesPowerLifetime > 0) {

            bootiesPowerLifetime -= GetScaledDeltaTime();

            float angleLower = Mathf.Lerp(transform.eulerAngles.z, 90, 0.03f);

            transform.eulerAngles = new Vector3(0, 0, angleLower);

            if (bootiesPowerLifetime <= 0) {
                TurnOffBooties();
            }
        }
    }

    /// <summary>
    /// Counts giant down; while it runs, it enlarges the horse once and, every 0.1 scaled seconds,
    /// clears a 1.2 radius 0.7 units ahead.
    /// </summary>
    void UpdateGiant() {

        if (giantPowerLifetime > 0) {

            giantPowerLifetime -= GetScaledDeltaTime();

            if (giantPowerLifetime <= 0) {
                transform.localScale = new Vector3(fullSizeScale, fullSizeScale, 1);
                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioShrink);
                ResetNeckVerlet();

            } else {

                powerSubTimer -= GetScaledDeltaTime();

                if (powerSubTimer <= 0) {

                    powerSubTimer = giantDestroyTimeMax;

                    Vector3 envXcomponent = new Vector3(0.7f, 0);

                    Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, transform.eulerAngles.z) * envXcomponent;

                    GameController.staticGC.RaceTrackCurrent().ExplodeObjs(newEnvXcomponent + transform.position, 1.2f);
                }

                if (transform.localScale.x < giantScale) {
                    transform.localScale = new Vector3(giantScale, giantScale, 1);
                    for(int i = 0; i < restLenNeck.Length; i++) {
                        restLenNeck[i] = regularNeckLen * giantScaleChange;
                    }
                }
            }
        }
    }

    /// <summary>
    /// While the snow storm object is active, clears a 3.0 radius 0.3 units ahead every 0.1
    /// seconds, using the shared timer.
    /// </summary>
    void UpdateSnowStorm() {

        if (SnowStorm.staticThis.gameObject.activeSelf) {
            
            powerSubTimer -= GetScaledDeltaTime();
            
            if (powerSubTimer <= 0) {
                
                powerSubTimer = giantDestroyTimeMax;
                
                Vector3 envXcomponent = new Vector3(0.3f, 0);
                
                Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, transform.eulerAngles.z) * envXcomponent;
                
                GameController.staticGC.RaceTrackCurrent().ExplodeObjs(newEnvXcomponent + transform.position, 3.0f);
            }
        }
    }

    /// <summary>
    /// Every 0.4 scaled seconds while claws last, spawns a bear claw owned by this horse.
    /// </summary>
    void UpdateClaws() {

        if (clawsPowerLifetime > 0) {

            clawsPowerLifetime -= GetScaledDeltaTime();

            if (clawsPowerLifetime > 0) {

                powerSubTimer -= GetScaledDeltaTime();

                if (powerSubTimer <= 0) {

                    powerSubTimer = clawsDestroyTimeMax;

                    Vector3 stompPos = transform.position;

                    BearClawObj bearClawObj = Instantiate( GameController.staticGC.bearClawCopy, transform.position, Quaternion.identity);
                    GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBearClaw);
                    bearClawObj.ownerHorse = this;
                    bearClawObj.SetClaw(powerBoolFlip);
                    powerBoolFlip = !powerBoolFlip;
                }
            }
        }
    }

    /// <summary>
    /// Time.timeScale is global, so this restores normal speed for the whole game, not just this
    /// horse, and it also ends any slow.
    /// </summary>
    private void ResetTimeScale() {

        Time.timeScale = 1.0f;
        horseTimeScale = 1.0f;
        
        slowPowerLifetime = 0;
    }

    /// <summary>
    /// While slow runs, the game runs at half speed but this horse's timers run at triple speed,
    /// which nets 1.5 times real time. A 0.02 second real frame gives deltaTime 0.01 and a scaled
    /// 0.03, so 25 seconds of slow last about 16.7 real seconds.
    /// </summary>
    void UpdateSlow() {

        if (slowPowerLifetime > 0) {

            slowPowerLifetime -= GetScaledDeltaTime();

            if (slowPowerLifetime <= 0) {

                ResetTimeScale();

                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioTimeSpeedUp);

            } else {

                Time.timeScale = 0.5f;
                horseTimeScale = 3.0f;
            }
        }
    }

    /// <summary>
    /// Per-horse delta used by power timers, state time and bump cooldowns; through Time.deltaTime
    /// it already includes Time.timeScale.
    /// </summary>
    public float GetScaledDeltaTime() {

        return Time.deltaTime * horseTimeScale;
    }

    /// <summary>
    /// While boost runs, spawns trail effects and dirt marks, pushes the horse up the track, brakes
    /// at the very end, then restores drag and clears the area.
    /// </summary>
    void UpdateBoost() {

        if (boostActiveTime > 0) {

            boostFxTimer += GetScaledDeltaTime();

            // Every 0.1 scaled seconds, spawns four boost puffs within a unit of the body, shifted
            // one unit down.
            if (boostFxTimer >= boostFxTimeMake) {

                boostFxTimer = 0;

                float fxSpread = 1.0f;
                Vector3 fxOfsPos;
                Vector3 fxWorldPos;

                for (int i = 0; i < 4; ++i) {
                    
                    fxOfsPos = new Vector3(Random.Range(-fxSpread, fxSpread), Random.Range(-fxSpread, fxSpread), 0);
                    fxWorldPos = fxOfsPos + transform.position;
                    fxWorldPos.y -= fxSpread;
                    GameController.staticGC.boostFxList.Spawn(fxWorldPos);
                }
            }

            boostActiveTime -= GetScaledDeltaTime();

            // Pushes up the track with boostPushMod on every update while boost runs.
            Vector2 forceToMake = new Vector2(0, boostPushMod);
            rigid2D.AddForce(forceToMake);

            boostDirtMarkTimer -= GetScaledDeltaTime();
            if (boostDirtMarkTimer <= 0) {
                boostDirtMarkTimer = boostDirtMarkTimeMax;

                // Alternates front hooves for dirt marks, throwing at that side's current chunk
                // speed and then raising it to the high value.
                HoofThrowEffects(boostDirtMarkLeft ? hoofFrontLeft.gameObject : hoofFrontRight.gameObject, boostDirtMarkLeft ? dirtChunkExplodeSpeedModLeft : dirtChunkExplodeSpeedModRight);

                if (boostDirtMarkLeft) {
                    dirtChunkExplodeSpeedModLeft = dirtChunkExplodeSpeedHigh;
                } else {
                    dirtChunkExplodeSpeedModRight = dirtChunkExplodeSpeedHigh;
                }

                boostDirtMarkLeft = !boostDirtMarkLeft;
            }

            // In the last 0.1 seconds heavy drag brakes the horse; when the time runs out, regular
            // drag returns and the area is cleared.
            if (boostActiveTime > 0 && boostActiveTime < 0.1f) {

                rigid2D.drag = endBoostLinearDrag;
            } else if (boostActiveTime <= 0) {
                SetRegularLinearDrag();

                DestroyObjectsAround( transform.position, boostExplodeRadius);
            }
        }
    }

    /// <summary>
    /// Order matters: glue runs before ice, so ice drag wins when both are active in the same
    /// frame; the size powers, slow, booties, gobble, flying, claws and snow storm follow.
    /// </summary>
    void UpdatePowers() {

        UpdateBoost();

        UpdateTouchedGlue();
        UpdateTouchedIce();

        UpdateRoseHurt();
        UpdateRoseMult();

        if (stompPowerLifetime > 0) {
            stompPowerLifetime -= GetScaledDeltaTime();
        }

        UpdateTiny();
        UpdateGiant();

        UpdateSlow();

        UpdateBooties();
        UpdateGobblePower();

        UpdateFlyingPower();

        UpdateClaws();

        UpdateSnowStorm();
    }

    /// <summary>
    /// Each flat tail's width eases toward its target, and the targets ease toward idle widths, so
    /// a hoof press widens the tail briefly.
    /// </summary>
    void UpdateFlatTail() {
        //lerp tail
        float flatTail1LerpT = 0.2f;
        float flatTail2LerpT = 0.1f;

        if (flatTail1 != null) {
            flatTail1.transform.localScale = new Vector3(Mathf.Lerp(flatTail1.transform.localScale.x, tail1Target, flatTail1LerpT), flatTail1.transform.localScale.y, 1);
        }

        if (flatTail2 != null) {
            flatTail2.transform.localScale = new Vector3(Mathf.Lerp(flatTail2.transform.localScale.x, tail2Target, flatTail2LerpT), flatTail2.transform.localScale.y, 1);
        }

        float targetLerpT = 0.2f;
        float targetLerpT2 = 0.1f;
        
        tail1Target = Mathf.Lerp(tail1Target, flatTail1Idle, targetLerpT);
        tail2Target = Mathf.Lerp(tail2Target, flatTail2Idle, targetLerpT2);
    }

    /// <summary>
    /// Wing height lerps 10% toward its target each frame while the wing angle follows the target
    /// directly. The targets then decay 15% toward idle, so a press's 1.2 falls to about 1.03 on
    /// the next frame.
    /// </summary>
    void UpdateTurkeyParts() {

        float lerpPercent = 0.1f;

        float upDownOfs = 0.15f;
        float offSetZ = -0.09f;

        wingLeft.transform.localPosition = new Vector3(upDownOfs, Mathf.Lerp(wingLeft.transform.localPosition.y, wingLeftTarget, lerpPercent), offSetZ);
        wingLeft.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - wingLeftTarget * wingAngle);

        wingRight.transform.localPosition = new Vector3(upDownOfs, Mathf.Lerp(wingRight.transform.localPosition.y, wingRightTarget, lerpPercent), offSetZ);
        wingRight.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - wingRightTarget * wingAngle);

        float revertWingLerpT = 0.15f;
        wingLeftTarget = Mathf.Lerp(wingLeftTarget, wingTargetIdle, revertWingLerpT);
        wingRightTarget = Mathf.Lerp(wingRightTarget, -wingTargetIdle, revertWingLerpT);
    }

    void Update () {

        // INIT moves to WAIT right away, so the block below already runs in the same frame.
        switch (currentState) {

            case STATE.INIT:
                SetState(STATE.WAIT);
            break;
        }

        // Nothing below runs in INIT or while paused. Powers, stamina and the verlet parts freeze
        // in those states; after the finish the cut powers run out and the horse slides to a stop.
        if (currentState != STATE.INIT && !GameController.staticGC.GamePaused()) {

            UpdatePowers();

            UpdateStamina();

            clopSoundTimer += Time.deltaTime;

            currentStateTime += GetScaledDeltaTime();

            if (gameObject.activeSelf) {

                if (tailObj != null) {
                    VerletTail();
                    SatisfyConstraintsTail();
                    AttachArtToVerletTail();
                }

                if (tailObj2 != null) {
                    VerletTail2();
                    SatisfyConstraintsTail2();
                    AttachArtToVerletTail2();
                }

                if (wingLeft != null) {
                    UpdateTurkeyParts();
                }

                UpdateFlatTail();

                VerletNeck();
                SatisfyConstraintsNeck();
                AttachArtToVerletNeck();
            }


            switch (currentState) {

                case STATE.ACTIVE:

                    // Chunk speed mods decay by a fixed step while above the target, so they can
                    // finish slightly under 0.2.
                    if (dirtChunkExplodeSpeedModLeft > dirtChunkExplodeSpeedTarget) {
                        dirtChunkExplodeSpeedModLeft -= dirtChunkExplodeSpeedModReduce * GetScaledDeltaTime();
                    }

                    if (dirtChunkExplodeSpeedModRight > dirtChunkExplodeSpeedTarget) {
                        dirtChunkExplodeSpeedModRight -= dirtChunkExplodeSpeedModReduce * GetScaledDeltaTime();
                    }

                    if (GameController.staticGC.racesRunCountSolo > hoofArrowTutorialPlayTimes) {

                        if (GameController.staticGC.raceRunDist > hoofArrowTutorialDist) {

                            ToggleHoofArrows(false);
                        } 
                    } else if (GameController.staticGC.raceRunDist > hoofArrowTutorialDistEarly) {

                        ToggleHoofArrows(false);
                    }

                    break;

                case STATE.CROSSED_FINISH:

                    // For 1.5 scaled seconds after finishing, a small world +x push keeps the
                    // horse sliding; after that, drag 100 stops it.
                    if (currentStateTime < crossFinishSlideTime) {

                        Vector2 forceToMake = new Vector2(0.5f, 0);
                        rigid2D.AddForce(forceToMake);

                    } else {

                        rigid2D.drag = linearDragStop;
                    }

                    break;

                default:

                    break;
            }

            // bumpTimer counts down toward the next allowed bump, while lastBumpTimer counts up
            // from the last one.
            if (bumpTimer > 0.0f) {
                bumpTimer -= GetScaledDeltaTime();
            }

            lastBumpTimer += GetScaledDeltaTime();

            // cpuControlled starts from GameController.cpuTest. CPU steering uses bumpTimer for
            // its pacing, pushing with force 30 toward the current goal, so CPU pushes and the
            // bump cooldown share one clock.
            if (cpuControlled && GameController.staticGC.RaceRunning()) {

                if (bumpTimer <= 0 && raceTrackCurrentGoal != null) {
                    bumpTimer = bumpTime;
                    Vector3 goalVec = new Vector3(raceTrackCurrentGoal.gameObject.transform.position.x - gameObject.transform.position.x, raceTrackCurrentGoal.gameObject.transform.position.y - gameObject.transform.position.y, gameObject.transform.position.z);
                    if (goalVec != Vector3.zero) {
                        goalVec.Normalize();

                        goalVec = 30.0f * goalVec;

                        Vector2 forceToMake = new Vector2(goalVec.x, goalVec.y);
                        rigid2D.AddForce(forceToMake);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Solo and party races use separate bump rules.
    /// </summary>
    private void CollideBump(Collision2D coll) {

        if (GameController.staticGC.singlePlayer) {

            CollideBumpSingle(coll);

        } else {

            CollideBumpParty(coll);
        }
    }

    /// <summary>
    /// Runs on every enter and stay with no cooldown check. It pushes along the contact normal,
    /// scaled by the other body's mass (capped at bumpSpeedModMax) and by
    /// ForcePushObj.pushMagBasic, then turns the horse toward raceTrackPushTowardsGoal.
    /// </summary>
    private void CollideBumpParty(Collision2D coll) {

        // The contact list can be empty on a stay callback; the normal then defaults to zero.
        Vector2 bumpPhysicsNormal = Vector2.zero;
        if (coll.contacts != null && coll.contacts.Length > 0) {
            bumpPhysicsNormal = coll.contacts[0].normal;
        }
        if (bumpPhysicsNormal == Vector2.zero) {

            // With no normal, a backward relative force of 10 × 7 = 70 is applied.
            Vector2 forceToMake = new Vector2(-10 * pushVec.x, 0);

            rigid2D.AddRelativeForce(forceToMake);
        } else {

            HorsePlayer horsePlayerCollider = coll.collider.GetComponent<Collider2D>().gameObject.GetComponent<HorsePlayer>();

            float horseBumpModMax = bumpSpeedModMax;

            if (coll.collider.attachedRigidbody != null) {

                // A body of mass 0.4 gives 0.4, any mass of 1 or more is capped at 1.0, and with
                // no rigidbody the factor stays 1.0.
                horseBumpModMax = bumpSpeedMult * coll.collider.attachedRigidbody.mass;

                if (horsePlayerCollider != null) {

                    GameController.staticGC.PlayHorseBumpedOtherSound(soundType);
                }
            }

            if (horseBumpModMax > bumpSpeedModMax) {
                horseBumpModMax = bumpSpeedModMax;
            }

            bumpPhysicsNormal = horseBumpModMax * ForcePushObj.pushMagBasic * bumpPhysicsNormal;

            rigid2D.AddForce(bumpPhysicsNormal);  

            if (raceTrackPushTowardsGoal != null) {
                Vector3 goalVec = new Vector3(raceTrackPushTowardsGoal.gameObject.transform.position.x - gameObject.transform.position.x, raceTrackPushTowardsGoal.gameObject.transform.position.y - gameObject.transform.position.y, gameObject.transform.position.z);
                if (goalVec != Vector3.zero) {

                    Vector3 dirV = Vector3.Cross(gameObject.transform.right, goalVec);
                    
                    float dirMultTorque = 8;

                    if (horsePlayerCollider != null) {
                        dirMultTorque = 5.0f;
                    }

                    // The sign of the cross product's z tells which way turns the forward axis
                    // toward the goal; positive adds counter-clockwise torque. Torque is 8, or 5
                    // against another horse, times the factor times pushTorqueActive, so 8 × 1 ×
                    // 0.3 = 2.4 in party.
                    if (dirV.z > 0) {
                        
                        rigid2D.AddTorque(dirMultTorque * horseBumpModMax * pushTorqueActive);
                    } else {

                        rigid2D.AddTorque(-dirMultTorque * horseBumpModMax * pushTorqueActive);
                    }
                }
            }
        }

        if (coll.collider != null) {
            // Hitting a spawn object smashes it and returns before the cooldown fields are set.
            SpawnObjBase hitSpawnObj = coll.collider.GetComponent<Collider2D>().gameObject.GetComponent<SpawnObjBase>();
            if (hitSpawnObj != null) {
                hitSpawnObj.Smashed(gameObject, gameObject);
                return;
            }
        }

        bumpTimer = bumpTime;
        lastBumpTimer = 0;
    }

    /// <summary>
    /// Applies a cooldown-gated push and spin for a bump; then, on every call, it smashes spawn
    /// objects or bounces off road bumpers.
    /// </summary>
    private void CollideBumpSingle(Collision2D coll) {

        if (bumpTimer <= 0) {

            float rotateModSet = 8.0f;

            HorsePlayer horsePlayerCollider = coll.collider.GetComponent<Collider2D>().gameObject.GetComponent<HorsePlayer>();

            if (horsePlayerCollider != null) {
                rotateModSet = 8.0f;
            } else {

                if (!GameController.staticGC.singlePlayer) {

                    rotateModSet = 15.0f;
                }
            }

            
            // Tiny shrinks the bump spin by the same 0.6 factor it applies to press torque.
            if (tinyPowerLifetime > 0) {
                rotateModSet *= tinyScaleChange;
            }


            float hitPushMod = bumpSpeedModMax;

            if (coll.collider != null) {

                SpawnObjBase hitSpawnObj = coll.collider.GetComponent<Collider2D>().gameObject.GetComponent<SpawnObjBase>();

                // Spawn objects scale the push and spin by their bumpPushMod and bumpSpinMod; when
                // the collider has a rigidbody, the mass-based value below replaces the push
                // factor.
                if (hitSpawnObj != null) {
                    hitPushMod *= hitSpawnObj.bumpPushMod;
                    rotateModSet *= hitSpawnObj.bumpSpinMod;
                }
            }

            Vector2 bumpPhysicsNormal = Vector2.zero;
            if (coll.contacts != null && coll.contacts.Length > 0) {
                bumpPhysicsNormal = coll.contacts[0].normal;
            }

            if (bumpPhysicsNormal == Vector2.zero) {

                // With no normal, a backward relative force of 2 × 7 = 14 is applied.
                float hitDecelMod = 2.0f;

                Vector2 forceToMake = new Vector2(-hitDecelMod * pushVec.x, 0);

                rigid2D.AddRelativeForce(forceToMake);
            } else {

                if (GameController.staticGC.FinishLineChasing()) {

                    GameController.staticGC.PlayHorseBumpedOtherSound(soundType);
                }

                if (coll.collider.attachedRigidbody != null) {

                    hitPushMod = bumpSpeedMult * coll.collider.attachedRigidbody.mass;
                }

                if (hitPushMod > bumpSpeedModMax) {
                    hitPushMod = bumpSpeedModMax;
                }

                // Push equals the capped mass factor times upgradeBump times the normal; mass 0.5
                // with upgradeBump 2.5 gives 1.25 times the unit normal.
                bumpPhysicsNormal = hitPushMod * upgradeBump * bumpPhysicsNormal;

                rigid2D.AddForce(bumpPhysicsNormal);  

                Vector3 goalVec;
                if (raceTrackPushTowardsGoal != null && !GameController.staticGC.singlePlayer) {
                    goalVec = new Vector3(raceTrackPushTowardsGoal.gameObject.transform.position.x - gameObject.transform.position.x, raceTrackPushTowardsGoal.gameObject.transform.position.y - gameObject.transform.position.y, gameObject.transform.position.z);
                } else {

                    // Solo turn target: straight up the track with a pull toward x = 0; at x = 3
                    // this is (-3, 20) normalised.
                    goalVec = new Vector3(-transform.position.x, 20.0f, 0.0f);
                    goalVec.Normalize();
                }

                if (goalVec != Vector3.zero) {

                    Vector3 dirV = Vector3.Cross(gameObject.transform.right, goalVec);
                    
                    float dirDotProduct = Vector3.Dot( goalVec, gameObject.transform.right );

                    // Spin grows with speed, from 0.5v + 0.5 at weight 0 down to 0.1v + 0.5 at
                    // weight 1; at speed 4 and spinUpgradeLerp 0.5 that is Lerp(2.5, 0.9, 0.5) =
                    // 1.7.
                    float spinLoMult = rigid2D.velocity.magnitude * 0.1f + 0.5f;
                    float spinHiMult = rigid2D.velocity.magnitude * 0.5f + 0.5f;

                    float spinModMarkup = Mathf.Lerp(spinHiMult, spinLoMult, spinUpgradeLerp);

                    float dirMultTorque = dirDotProduct;

                    // Facing away from the goal gives the full factor 1; facing toward it reduces
                    // the factor to 1 - 0.9 × dot, so dot 1 leaves 0.1 and dot 0.5 leaves 0.55.
                    if (dirMultTorque < 0) {

                        dirMultTorque = 1;
                    } else {

                        dirMultTorque = 1.0f - dirMultTorque * 0.9f;
                    }

                    // Example: push 1, markup 1.7, factor 0.55 and torque 0.5 give 0.4675, and
                    // times rotateModSet 8 that is 3.74.
                    float dirMultTorque2 = hitPushMod * spinModMarkup * dirMultTorque * pushTorqueActive;

                    if (dirV.z > 0) {

                        rigid2D.AddTorque(rotateModSet * dirMultTorque2);
                    } else {

                        rigid2D.AddTorque(-rotateModSet * dirMultTorque2);
                    }
                }
            }
                    
            bumpTimer = bumpTime;
            lastBumpTimer = 0.0f;
        }

        // This runs on every enter and stay call, even during the cooldown.
        if (coll.collider != null) {

            SpawnObjBase hitSpawnObj = coll.collider.GetComponent<Collider2D>().gameObject.GetComponent<SpawnObjBase>();

            if (hitSpawnObj != null) {
                hitSpawnObj.Smashed(gameObject, gameObject);
                return;
            }

            RoadBumper roadBumperSpawnObj = coll.collider.GetComponent<Collider2D>().gameObject.GetComponent<RoadBumper>();
            if (roadBumperSpawnObj != null) {

                GameController.staticGC.PlayHorseBumpedOtherSound(soundType);
                roadBumperSpawnObj.PlayerBumped();

                // A road bumper adds an upward world force of 200 on top of any bump push.
                Vector2 forceToMake = new Vector2(0, bumperPushMod);
                rigid2D.AddForce(forceToMake);
                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBigHit);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll) {

        CollideBump(coll);
    }

    /// <summary>
    /// Stay also bumps, so party contacts push on every physics step while touching, and solo bumps
    /// repeat every 0.5 seconds.
    /// </summary>
    void OnCollisionStay2D(Collision2D coll) {

        CollideBump(coll);
    }

    /// <summary>
    /// Refreshes ice while the horse stays on a frozen lake, unless it is flying.
    /// </summary>
    void OnTriggerStay2D(Collider2D other) {

        if (other == null || other.gameObject == null || !GameController.staticGC.RaceRunning()) {
            return;
        }

        FrozenLake frozenLakeObj = other.GetComponent<FrozenLake>();

        if (frozenLakeObj != null && flyingPowerLifetime <= 0) {
            StartTouchedIce();
        }
    }

    /// <summary>
    /// During a race, handles barrels, glue and ice, then either the solo finish creeper or party
    /// checkpoints and the finish.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {

        if (other == null || other.gameObject == null || !GameController.staticGC.RaceRunning()) {
            return;
        }

        BarrelObj barrelObjCollider = other.GetComponent<BarrelObj>();
        
        // Boosting through a barrel smashes it and skips the rest of this trigger.
        if (boostActiveTime > 0 && barrelObjCollider != null && flyingPowerLifetime <= 0) {
            barrelObjCollider.Smashed(gameObject, gameObject);
            return;
        }

        GlueObj glueObjCollider = other.GetComponent<GlueObj>();

        // Glue counts only when it is not iced over and the horse is not flying.
        if (glueObjCollider != null && !glueObjCollider.IsIcedFrozen() && flyingPowerLifetime <= 0) {
            StartTouchedGlue();
        }

        FrozenLake frozenLakeObj = other.GetComponent<FrozenLake>();

        if (frozenLakeObj != null && flyingPowerLifetime <= 0) {
            StartTouchedIce();
        }

        if (GameController.staticGC.singlePlayer) {

            // In solo races, the only trigger checked here is the finish creeper, reported when
            // CanHitPlayer allows it.
            if (other.gameObject == GameController.staticGC.finishLineCreeper.gameObject && GameController.staticGC.finishLineCreeper.CanHitPlayer()) {

                GameController.staticGC.PlayerTouchedFinishCreeper(this);
            }

        } else {

            RaceCheckpoint[] raceCpChildren = GameController.staticGC.RaceTrackCurrent().raceGoals;

            // Touching any checkpoint sets the push goal to the one after it, or to itself when it
            // is the last.
            for (int i = 0; i < raceCpChildren.Length; i++) {

                if (other.gameObject == raceCpChildren[i].gameObject) {

                    raceTrackPushTowardsGoal = raceCpChildren[i];

                    if (i < raceCpChildren.Length - 1) {

                        raceTrackPushTowardsGoal = raceCpChildren[i + 1];
                    }

                    if (GameController.DebugLog) {
                        Debug.Log("on trigger2d, new push goal " + raceTrackPushTowardsGoal.name);
                    }
                    break;
                }
            }

            if (raceTrackCurrentGoal != null && other.gameObject == raceTrackCurrentGoal.gameObject) {

                raceTrackGoalLastCrossed = raceTrackCurrentGoal;

                // Advances by checkpointIndex, so each index must match its slot in raceGoals; at
                // the last checkpoint the goal stays unchanged.
                if (raceTrackCurrentGoal.checkpointIndex < raceCpChildren.Length - 1) {
                    raceTrackCurrentGoal = raceCpChildren[raceTrackCurrentGoal.checkpointIndex + 1];
                } 

                // Reaching the new goal when it is flagged removeNoRunPlayers calls
                // TurnOffBackBlocker and RemoveNoRunPlayers.
                if (raceTrackCurrentGoal.removeNoRunPlayers) {

                    GameController.staticGC.TurnOffBackBlocker();
                    GameController.staticGC.RemoveNoRunPlayers();
                }

                if (GameController.DebugLog) {
                    Debug.Log("on trigger2d, new goal " + raceTrackCurrentGoal.name + " current " + raceTrackGoalLastCrossed.name);
                }
            }

            RaceCheckpoint fakeFinishTouch = null; 

            RaceCheckpoint raceCheckpointS = other.GetComponent<RaceCheckpoint>();
            if (raceCheckpointS != null && raceCheckpointS.isFinish) {

                fakeFinishTouch = raceCheckpointS;
            }

            // The finish counts when the horse touches a finish checkpoint or once the last
            // crossed checkpoint is the track's raceGoalEnd; touchArea.SetWinPlace must also
            // accept the current place.
            if (raceTrackGoalLastCrossed == GameController.staticGC.RaceTrackCurrent().raceGoalEnd) {

                fakeFinishTouch = raceTrackGoalLastCrossed;
            }

            if (fakeFinishTouch != null && touchArea.SetWinPlace(GameController.staticGC.winPlaceCurrent)) {

                if (GameController.DebugLog) {
                    Debug.Log( "HorsePlayer HIT GOAL " + fakeFinishTouch.name );
                }

                playerNumText.GetComponent<TextMesh>().text = "OK";

                GameController.staticGC.PlayerCrossedFinish(this, true);

                // Roses fall down only when the touch area's rotation is exactly 0; any other
                // angle makes them fall the other way.
                bool gravityDown = touchArea.transform.eulerAngles.z == 0;

                TossRoses(touchArea.GetComponent<Transform>().transform.position, gravityDown);
            }
        }
    }

    /// <summary>
    /// Drops z and adds the force to the rigidbody.
    /// </summary>
    public void AddForce(Vector3 newForce) {
        rigid2D.AddForce( new Vector2(newForce.x, newForce.y) );
    }

    public void SetBreed(int newBreedType) {
        
        breedType = newBreedType;
    }

    public int GetBreed() {
        
        return breedType;
    }

    /// <summary>
    /// Counts down with Time.deltaTime, unlike the power timers.
    /// </summary>
    private void UpdateRoseHurt() {

        if (roseHurtTimer > 0) {

            roseHurtTimer -= Time.deltaTime;
        }
    }

    private void UpdateRoseMult() {

        if (roseMultTimer > 0) {

            roseMultTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Removes at most one rose every 0.25 seconds, and only while the player has any roses.
    /// </summary>
    public void RoseHurt() {

        if (roseHurtTimer <= 0 && GameController.staticGC.GetRedRoseCountTotal() > 0) {
            GameController.staticGC.SubtractRedRoseCollect();
            roseHurtTimer = roseHurtTimeMax;

            FxContainer.staticThis.roseHurtList.Spawn(transform.position);

            GameController.staticGC.PlayAudioClip(GameController.staticGC.audioRoseLose);
        }
    }

    private void StartTouchedGlue() {

        touchedGlueTimer = touchedGlueTimeMax;
    }

    private void ClearFootTouches() {

        ClearGlue();
        ClearIce();
    }

    /// <summary>
    /// Restores drag values set from stamina, so glue leaves no lasting slowdown.
    /// </summary>
    private void ClearGlue() {
        touchedGlueTimer = 0;
        SetRegularLinearDrag();
        SetRegularAngularDrag();
    }

    /// <summary>
    /// Reapplies glue drag every frame, overriding drag set elsewhere, until 1.5 scaled seconds
    /// pass.
    /// </summary>
    private void UpdateTouchedGlue() {

        if (touchedGlueTimer > 0) {

            rigid2D.drag = linearDragGlue;
            rigid2D.angularDrag = angularDragGlue;

            touchedGlueTimer -= GetScaledDeltaTime();

            if (touchedGlueTimer <= 0) {
                ClearGlue();
            }
        }
    }

    private void StartTouchedIce() {

        touchedIceTimer = touchedIceTimeMax;
    }

    private void ClearIce() {
        touchedIceTimer = 0;
        SetRegularLinearDrag();
        SetRegularAngularDrag();
    }

    /// <summary>
    /// Reapplies ice drag every frame while the ice timer runs, then restores regular drag.
    /// </summary>
    private void UpdateTouchedIce() {

        if (touchedIceTimer > 0) {

            rigid2D.drag = linearDragIce;
            rigid2D.angularDrag = angularDragIce;

            touchedIceTimer -= GetScaledDeltaTime();

            if (touchedIceTimer <= 0) {
                ClearIce();
            }
        }
    }

    /// <summary>
    /// Launches three roses from tossPos at speed 6, up when gravityDown is true and down
    /// otherwise, each turned by up to 30 degrees. Each starts within ±3 in x and ±1 in y of
    /// tossPos and one unit nearer in z.
    /// </summary>
    public static void TossRoses(Vector3 tossPos, bool gravityDown) {

        Vector3 forceObj = new Vector2(0, 6.0f);

        float randXDir = 3.0f;
        float randYDir = 1.0f;

        for(int i = 0; i < 3; i++) {

            forceObj = new Vector3(0, gravityDown ? 6.0f : -6.0f, 0);

            float tossAngle = Random.Range(-30.0f, 30.0f);

            Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, tossAngle) * forceObj;

            ThrowRose.Launch(new Vector3(tossPos.x + Random.Range(-randXDir, randXDir), tossPos.y + Random.Range(-randYDir, randYDir), tossPos.z - 1.0f), new Vector2(newEnvXcomponent.x, newEnvXcomponent.y), gravityDown);
        }
    }

    public void SetCrossedFinish() {

        SetState(STATE.CROSSED_FINISH);
    }

    /// <summary>
    /// Counts hoof presses; the crazy count wraps back to 0 at hoofCountRandCrazy.
    /// </summary>
    private void DoHoofCount() {

        hoofCountCrazy++;
        if (hoofCountCrazy >= hoofCountRandCrazy) {
            hoofCountCrazy = 0;
        }
        
        hoofCount++;
    }


    /// <summary>
    /// Breeds that leave turkey prints instead of hoof dirt marks.
    /// </summary>
    private bool NeedsSkinnyFootPrint() {
        return (breedType == (int)GameController.BREED_TYPE.ALLIGATOR ||
                breedType == (int)GameController.BREED_TYPE.TURKEY ||
                breedType == (int)GameController.BREED_TYPE.WILD_TURKEY ||
                breedType == (int)GameController.BREED_TYPE.CHICKEN ||
                breedType == (int)GameController.BREED_TYPE.ROADRUNNER
                );
    }

    /// <summary>
    /// Party mode throttles clops to one per 0.03 seconds for each horse. The glue sound takes
    /// priority over the breed sounds.
    /// </summary>
    public void PlayHorseHoofClop(bool glueStuck) {

        if (!GameController.staticGC.singlePlayer) {
            
            if (clopSoundTimer > clopSoundTimeMax) {
                clopSoundTimer = 0;
            } else {
                return;
            }
        }

        if (glueStuck) {
            
            GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioGlueClop);
        } else if (breedType == (int)GameController.BREED_TYPE.ALLIGATOR ||
                  breedType == (int)GameController.BREED_TYPE.OSTRICH ||
            breedType == (int)GameController.BREED_TYPE.TURKEY ||
            breedType == (int)GameController.BREED_TYPE.WILD_TURKEY ||
            breedType == (int)GameController.BREED_TYPE.CHICKEN ||
            breedType == (int)GameController.BREED_TYPE.ROADRUNNER ||
                  breedType == (int)GameController.BREED_TYPE.EAGLE ||
                  breedType == (int)GameController.BREED_TYPE.OWL ||
                  breedType == (int)GameController.BREED_TYPE.PENGUIN ) {
            
            GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBirdFoot);
            
        } else {
            
            GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioHorseClop);
        }
    }

    /// <summary>
    /// Leaves a mark under the hoof and throws chunks behind it. Marks: none while flying, glue
    /// while glued, breed-based in solo or training, table marks on the party table track, and
    /// breed-based otherwise.
    /// </summary>
    private void HoofThrowEffects(GameObject hoofObj, float dirtChunkExplodeSpeedMod) {

        Vector3 dirtMarkPos = new Vector3(hoofObj.transform.position.x, hoofObj.transform.position.y, transform.position.z + dirtMarkPosZ);

        if (flyingPowerLifetime > 0) {

        } else if (touchedGlueTimer > 0) {

            GameController.staticGC.glueMarkFxList.Spawn(dirtMarkPos, hoofObj.transform.eulerAngles.z);
        } else if (GameController.staticGC.singlePlayer || GameController.staticGC.TrainingActive()) {

            if (NeedsSkinnyFootPrint()) {
                GameController.staticGC.turkeyPrintFxList.Spawn(dirtMarkPos, hoofObj.transform.eulerAngles.z);
            } else {
                GameController.staticGC.dirtMarkFxList.Spawn(dirtMarkPos, hoofObj.transform.eulerAngles.z);
            }

        } else if (GameController.staticGC.raceTrackParty == GameController.staticGC.raceTrackPartyTable) {

            GameController.staticGC.tableMarkFxList.Spawn(dirtMarkPos, hoofObj.transform.eulerAngles.z);

        } else if (NeedsSkinnyFootPrint()) {

            GameController.staticGC.turkeyPrintFxList.Spawn(dirtMarkPos, hoofObj.transform.eulerAngles.z);
            
        } else {

            GameController.staticGC.dirtMarkFxList.Spawn(dirtMarkPos, hoofObj.transform.eulerAngles.z);
        }

        // Chunks are thrown only when not glued, backward with up to 30 degrees of spread, at this
        // side's speed mod.
        if (touchedGlueTimer <= 0) {

            Vector3 envXcomponent = new Vector3(1.0f, 0);

            Vector3 newEnvXcomponent = Quaternion.Euler(0, 0, Random.Range(-30.0f, 30.0f) + 180 + transform.eulerAngles.z) * envXcomponent;

            dirtMarkPos.z -= 0.02f;
            FxSpawnHelp.staticThis.startDir = newEnvXcomponent;

            FxSpawnHelp.staticThis.explodeSpeedMod = dirtChunkExplodeSpeedMod;

            bool showDirtChunks = true;

            // Chunks show in solo and training, are hidden on the party table track, and are never
            // shown while flying.
            if (GameController.staticGC.singlePlayer || GameController.staticGC.TrainingActive()) {

                showDirtChunks = true;

            } else if (GameController.staticGC.raceTrackParty == GameController.staticGC.raceTrackPartyTable) {
                showDirtChunks = false;
            }

            if (flyingPowerLifetime > 0) {

                showDirtChunks = false;
            }

            if (showDirtChunks) {

                FxSpawnHelp.staticThis.smoothDampTarget = 0.4f;
                FxSpawnObj getFXObj = null;

                bool snowTrack = false;
                if (GameController.staticGC.GetRaceTrackEnvType() == RaceTrack.ENV_TYPE.SNOW) {
                    snowTrack = true;
                }

                if (snowTrack) {
                    getFXObj = FxContainer.staticThis.snowThrowList.Spawn(dirtMarkPos);
                } else {
                    getFXObj = FxContainer.staticThis.dirtChunkList.Spawn(dirtMarkPos);
                }

                // Chunk size is 0.5 ± 0.25 on each axis, and smoothDampTarget goes back to 1.0
                // after the spawn.
                if (getFXObj != null) {
                    float throwScale = 0.25f;
                    getFXObj.gameObject.transform.localScale = new Vector3(0.5f + Random.Range(-throwScale, throwScale), 0.5f + Random.Range(-throwScale, throwScale), 1);
                    FxSpawnHelp.staticThis.smoothDampTarget = 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// Only the first press of a race switches to ACTIVE.
    /// </summary>
    private void CheckFirstRaceInput() {

        if (!raceInputStarted) {
            SetState( STATE.ACTIVE );
            raceInputStarted = true;
        }
    }

    /// <summary>
    /// Ignored outside a running race or training, and after the finish. In solo the local force is
    /// (3.8 × 7, -3.8 × 8) = (26.6, -30.4) with clockwise torque 0.7 × 3.8 × 0.5 = 1.33;
    /// alternating with right presses cancels the sideways parts.
    /// </summary>
    public void AddHoofForceLeft () {
        
        if (!GameController.staticGC.RaceRunning() && !GameController.staticGC.TrainingActive()) {
            return;
        }

        if (CrossedFinish()) {
            return;
        }

        CheckFirstRaceInput();

        DoHoofCount();

        if (flyingPowerLifetime > 0) {
            
            GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBirdFlap);

        } else {

            PlayHorseHoofClop(touchedGlueTimer > 0);
        }

        wingLeftTarget = wingTargetFly;
        tail1Target = flatTail1Fast;
        tail2Target = flatTail2Fast;

        //consts for kick strength
        float upgradeMod = 1.0f;

        if (bootiesPowerLifetime > 0) {

            upgradeMod *= bootiesSpeedMod;
        }

        Vector2 forceToMake = new Vector2(upgradeMod * runSpeedModActive * pushVec.x, upgradeMod * runSpeedModActive * -pushVec.y);

        // The tiny multiplier applies to this step's torque only, not to the stored torqueMod.
        float stepTorqueMod = torqueMod;
        if (tinyPowerLifetime > 0) {
            stepTorqueMod *= tinyScaleChange;
        }

        // During a bump cooldown only the torque applies, so the horse can turn but not push.
        if (bumpTimer <= 0) {

            rigid2D.AddRelativeForce(forceToMake);

            rigid2D.AddTorque(stepTorqueMod * runSpeedModActive * -pushTorqueActive);

        } else {

            rigid2D.AddTorque(stepTorqueMod * runSpeedModActive * -pushTorqueActive);
        }

        // Hooves animate and throw dirt only on the ground; this side's chunk speed is then reset
        // high.
        if (flyingPowerLifetime <= 0) {
            hoofFrontLeft.SetAddForce(new Vector3(hoofReachDistFront, hoofSideDistFront, 0));
            HoofThrowEffects(hoofFrontLeft.gameObject, dirtChunkExplodeSpeedModLeft);
            dirtChunkExplodeSpeedModLeft = dirtChunkExplodeSpeedHigh;
            hoofBackLeft.SetAddForce(new Vector3(-hoofReachDistFront, 0, 0));
        }

        lastHoofLeft = true;
    }


    /// <summary>
    /// Mirrors AddHoofForceLeft: in solo the local force is (26.6, +30.4) with counter-clockwise
    /// torque, and it moves the right wing and right hooves.
    /// </summary>
    public void AddHoofForceRight () {
        
        if (!GameController.staticGC.RaceRunning() && !GameController.staticGC.TrainingActive()) {
            return;
        }

        if (CrossedFinish()) {
            return;
        }

        CheckFirstRaceInput();

        DoHoofCount();

        if (flyingPowerLifetime > 0) {

            GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBirdFlap);

        } else {

            PlayHorseHoofClop(touchedGlueTimer > 0);
        }

        wingRightTarget = -wingTargetFly;
        tail1Target = flatTail1Fast;
        tail2Target = flatTail2Fast;

        //consts for kick strength
        float upgradeMod = 1.0f;

        if (bootiesPowerLifetime > 0) {

            upgradeMod *= bootiesSpeedMod;
        }

        Vector2 forceToMake = new Vector2(upgradeMod * runSpeedModActive * pushVec.x, upgradeMod * runSpeedModActive * pushVec.y);

        float stepTorqueMod = torqueMod;
        if (tinyPowerLifetime > 0) {
            stepTorqueMod *= tinyScaleChange;
        }

        if (bumpTimer <= 0) {

            rigid2D.AddRelativeForce(forceToMake);

            rigid2D.AddTorque(stepTorqueMod * runSpeedModActive * pushTorqueActive);

        } else {

            rigid2D.AddTorque(stepTorqueMod * runSpeedModActive * pushTorqueActive);
        }

        if (flyingPowerLifetime <= 0) {
            hoofFrontRight.SetAddForce(new Vector3(hoofReachDistFront, -hoofSideDistFront, 0));
            HoofThrowEffects(hoofFrontRight.gameObject, dirtChunkExplodeSpeedModRight);
            dirtChunkExplodeSpeedModRight = dirtChunkExplodeSpeedHigh;
            hoofBackRight.SetAddForce(new Vector3(-hoofReachDistFront, 0, 0));
        }

        lastHoofLeft = false;
    }
}
