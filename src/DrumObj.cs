/*
 * Runs a drum obstacle that beats over and over: it waits soundTimeMax seconds in ACTIVE, lowers
 * its stick for preAttackTime in PRE_ATTACK, then in ATTACK plays a drum clip and grows a fading
 * shockwave whose push strength comes from pushMag. State changes go through SetState, which hides
 * the shockwave on every change and shows it again only for ATTACK. When exploded, it scatters
 * flames and a ring of roses and turns off.
 */
using UnityEngine;

public class DrumObj : SpawnObjBase
{
    //  Drum fields
    static float shockwaveTimeMax = 0.3f;
    static float preAttackTime = 0.2f;
    static float stickHeight = 2.5f;
    static float stickHeightExtra = 0.5f;

    public float soundTimeMax = 1.5f;    

    public GameObject drumStick;
    public ForcePushObj shockwaveObj;
    public GameObject shockwaveObjInner;

    public float pushMag = 1f;

    /// <summary>
    /// Shared by all drums, so beats from any drum step through audioDrum in order and wrap to 0.
    /// </summary>
    static int drumIndex = 0;
    
    public override void SetState(STATES newState)
    {
        shockwaveObj.gameObject.SetActive(false);

        base.SetState(newState);
        if (newState == STATES.ATTACK)
        {
            GameController.staticGC.PlayAudioClip(GameController.staticGC.audioDrum[drumIndex]);
            drumIndex++;
            if (drumIndex >= GameController.staticGC.audioDrum.Length)
            {
                drumIndex = 0;
            }
            
            //  Prepare shockwave.
            shockwaveObj.gameObject.SetActive(true);
            shockwaveObj.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        }
    }

    public override void TurnOn(Vector3 startPos)
    {
        base.TurnOn(startPos);

        //  Reset rotation and random sound start position.
        this.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        // A random start into the ACTIVE wait puts drums that turn on together at different points
        // of the beat cycle.
        currentStateTimer = UnityEngine.Random.Range(0f, soundTimeMax);

        //  Setup push force.
        shockwaveObj.pushMag = pushMag;
    }

    public override void HitFinishLineTrigger()
    {
        TurnOff();
    }

    public override bool Explode()
    {
        ExplodeIced();

        float explodeMag = 1f;
        // Four explosion effects at random offsets within 1 unit; each offset is also handed to
        // FxSpawnHelp as that effect's start direction.
        for (int iter = 0; iter < 4; iter++)
        {
            Vector3 randPos = new Vector3(UnityEngine.Random.Range(-explodeMag, explodeMag), UnityEngine.Random.Range(-explodeMag, explodeMag), 0f);
            Vector3 newPos = randPos + transform.position;
            FxSpawnHelp.staticThis.startDir = randPos;
            FxContainer.staticThis.explosionList.Spawn(newPos);
        }

        int maxRoses = 8;
        float startAngle = 0f;
        // Eight roses 45 degrees apart on a circle of radius 0.65, starting to the right of the
        // drum.
        float angleSpace = 360f / maxRoses;
        for (int iter = 0; iter < maxRoses; iter++)
        {
            Vector3 offsetPos = new Vector3(0.65f, 0f, 0f);
            Vector3 rosePos = Quaternion.Euler(0f, 0f, startAngle) * offsetPos;
            Vector3 newPos = transform.position + rosePos;
            GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(newPos);

            startAngle += angleSpace;
        }

        TurnOff();

        return true;
    }
    
    public override void ResetRigidBody()
    {
        //  Override for Drum - no spin at all.
        rigid2D.drag = 1.5f;
        // The very large angular drag keeps the drum from turning.
        rigid2D.angularDrag = 1000000f;
    }

    //  Update
    public override void Update()
    {
        //  Pause.
        if (GameController.staticGC.RaceRunning() && (icedFrozen == false))
        {
            base.Update();
            switch (currentState)
            {
                case STATES.OFF:
                    // A drum placed in the level starts itself at its own position on its first
                    // running frame.
                    if (placedInLevel)
                    {
                        TurnOn(transform.position);
                    }
                    break;

            case STATES.ACTIVE:
                    if (currentStateTimer > soundTimeMax)
                    {
                        SetState(STATES.PRE_ATTACK);
                    }

                    //  If everone is dead - check to see if this object is passed left line.
                    if (GameController.staticGC.singlePlayer)
                    {
                        if (transform.position.y < (GameController.staticGC.finishLineCreeper.transform.position.y - 5f))
                        {
                            TurnOff();
                        }
                    }

                    break;

                case STATES.PRE_ATTACK:
                    // stickRatio falls from 1 to 0, so the stick drops from 3 to 0.5 units above
                    // the drum; at 0.1 seconds it is 0.5 * 2.5 + 0.5 = 1.75.
                    float stickRatio = 1f - (currentStateTimer / preAttackTime);
                    drumStick.transform.position = transform.position + new Vector3(0f, (stickHeight * stickRatio) + stickHeightExtra, transform.position.z - 1f);
                    if (currentStateTimer > preAttackTime)
                    {
                        SetState(STATES.ATTACK);
                    }
                    break;

                case STATES.ATTACK:
                    //  Stick
                    drumStick.transform.position = new Vector3(transform.position.x, Mathf.Lerp(drumStick.transform.position.y, transform.position.y + stickHeight + stickHeightExtra, 0.2f), drumStick.transform.position.z);

                    // Over 0.3 seconds the shockwave scales from 0 to 6 while both rings fade from
                    // opaque to clear; at 0.15 seconds it is 3 wide at half alpha.
                    float durationRatio = currentStateTimer / shockwaveTimeMax;
                    float maxSize = 6f;
                    shockwaveObj.gameObject.transform.localScale = new Vector3(maxSize * durationRatio, maxSize * durationRatio, 1f);
                    shockwaveObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f - durationRatio);
                    shockwaveObjInner.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f - durationRatio);

                    if (currentStateTimer > shockwaveTimeMax)
                    {
                        SetState(STATES.ACTIVE);
                    }
                    break;
            }


        }        
    }
}
