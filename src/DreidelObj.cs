/*
 * Drives a spinning top that is launched with a random push, drifts ahead of the current player,
 * smashes nearby objects and, after its lifetime, falls over and awards or costs roses according
 * to the side facing front. Start registers each top in a shared five-slot list, and StopAll walks
 * that list to end every top at once. Update runs a state machine, SPINNING to FALLING_OVER to
 * FALLEN to AWARD, only while the race runs and the owner horse is active; if the owner is gone or
 * inactive, the top stops its sound and destroys itself. During SPINNING, UpdateSpinObjs lays the
 * four side objects round the body and picks the current symbol.
 */
using UnityEngine;

public class DreidelObj : MonoBehaviour {
    /// <summary>
    /// States advance in declaration order, and each change goes through SetState so the shared
    /// state timer restarts at zero.
    /// </summary>
    enum STATES {
        SPINNING,
        FALLING_OVER,
        FALLEN,
        AWARD
    }

    /// <summary>
    /// The order matches the spinObjSides indices and the audioHebrew clip indices, since both are
    /// reached by casting the symbol to int.
    /// </summary>
    enum SYMBOLS {
        SHIN,
        NUN,
        HEY,
        GIMMEL
    }

    public HorsePlayer ownerHorse;
    public GameObject artObjs;
    public GameObject topSpinnerObj;
    /// <summary>
    /// Four sides a quarter turn apart; element i stands for SYMBOLS value i.
    /// </summary>
    public GameObject[] spinObjSides = new GameObject[4];
    SYMBOLS currentSymbol;
    /// <summary>
    /// Scales how fast velocity turns into spin and pitch; Update eases it from 2 down to 0.5 over
    /// the lifetime.
    /// </summary>
    float spinSpeed = 2f;
    float spin;
    float currentStateTimer;

    //  Local information.
    static float lifetime = 15f;
    STATES currentState;
    /// <summary>
    /// Half-width and half-height of the ellipse the sides move on; sizeY also sets the grey range
    /// in UpdateSpinObjs.
    /// </summary>
    float sizeX = 0.3f;
    float sizeY = 0.15f;
    float driveSpeedX = 8f;
    float driveSpeedY = 2f;
    float pushTorque = 20f;
    float attackForce = 40f;
    
    Rigidbody2D rigid2D;

    static float bounceTimeMax = 2f;
    float bounceTimer = 0f;

    //  Sound
    private AudioSource audioPlayerLoop;


    //  Movement
    private static float powerSubTimeMax = 0.1f;
    /// <summary>
    /// Counts down to the next ExplodeObjs sweep; it starts at zero, so the first SPINNING frame
    /// sweeps at once.
    /// </summary>
    float powerSubTimer;

    //  Shared.
    private static DreidelObj[] objList = new DreidelObj[5];

    // Use this for initialization
    void Start()
    {
        rigid2D = GetComponent<Rigidbody2D>();
        float accel = 20f;
        // For the launch force, x is 20 times 7 to 12, so 140 to 240, and it is flipped to the
        // left half the time because the integer Random.Range excludes 2 and returns 0 or 1; y is
        // 20 times -2 to 8, so -40 to 160.
        driveSpeedX = accel * Random.Range(7f, 12f);
        driveSpeedY = accel * Random.Range(-2f, 8f);
        if (Random.Range(0, 2) == 0) {
            driveSpeedX = -driveSpeedX;
        }
        rigid2D.AddForce(new Vector2(driveSpeedX, driveSpeedY));

        pushTorque = 20f + Random.Range(0f, 5f);
        attackForce = 25f + Random.Range(0f, 7f);

        if (audioPlayerLoop == null)
        {
            audioPlayerLoop = GetComponent<AudioSource>();
        }

        //  Setup object list.
        int emptyListIndex = 0;
        // Picks a slot for this top: an empty slot, or one whose top has been deactivated, which
        // is destroyed and cleared first. The loop runs to the end, so the last such slot wins; if
        // every slot holds an active top, emptyListIndex stays 0 and slot 0 is reused.
        for (int objIndex = 0; objIndex < objList.Length; objIndex++)
        {
            //  If there is already a value in the list.
            if (objList[objIndex] != null)
            {
                //  If the object is dead.
                if (!objList[objIndex].gameObject.activeSelf)
                {
                    GameObject.Destroy(objList[objIndex].gameObject);
                    objList[objIndex] = null;

                    emptyListIndex = objIndex;
                }
            }
            else
            {
                //  Empty cell in the list.
                emptyListIndex = objIndex;
            }
        }

        objList[emptyListIndex] = this;
    }

    /// <summary>
    /// With niceFinish each registered top enters FALLING_OVER, which stops its sound and lets
    /// Update play the fall and the award; otherwise its GameObject is destroyed at once. Either
    /// way the slot is cleared, so a later Start finds it free.
    /// </summary>
    public static void StopAll(bool niceFinish)
    {
        for (int index = 0; index < objList.Length; index++)
        {
            if (objList[index] != null)
            {
                if (niceFinish)
                {
                    objList[index].SetState(STATES.FALLING_OVER);
                }
                else
                {
                    GameObject.Destroy(objList[index].gameObject);
                }

                objList[index] = null;
            }
        }
    }

    /// <summary>
    /// Every state change restarts currentStateTimer, which the Update cases measure their
    /// durations against; entering FALLING_OVER also stops the looping sound.
    /// </summary>
    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTimer = 0f;

        switch (currentState)
        {
           case STATES.FALLING_OVER:
                StopSounds();
                break;
        }
    }

    /// <summary>
    /// The AudioSource is fetched here if it is still unset, so sound can start even if Start has
    /// not run yet.
    /// </summary>
    public void StartSounds()
    {
        if (audioPlayerLoop == null)
        {
            audioPlayerLoop = GetComponent<AudioSource>();
        }

        audioPlayerLoop.Play();
    }

    public void StopSounds()
    {
        audioPlayerLoop.Stop();
    }

    /// <summary>
    /// Places the four sides on an ellipse round the body and shades them by height: grey = 1 - (y
    /// + sizeY) / (2 * sizeY) runs from 0 at the top of the ellipse to 1 at the bottom, and the
    /// brightest side becomes currentSymbol. For spin = 0, side 0 has y = 0.15 and grey 0, sides 1
    /// and 3 have grey 0.5, and side 2 has y = -0.15 and grey 1, so the symbol is HEY. With four
    /// sides a quarter turn apart, some grey is always 0.5 or more, so the zero start value is
    /// beaten.
    /// </summary>
    void UpdateSpinObjs()
    {
        //  Find closest spin obj
        int bestSpinObj = 0;
        float bestSpinValue = 0f;
        for (int objIter = 0; objIter < spinObjSides.Length; objIter++)
        {
            float newSpin = spin + objIter * Mathf.PI * 0.5f;
            Vector3 sideOffset = new Vector3(sizeX * Mathf.Sin(newSpin), sizeY * Mathf.Cos(newSpin), 0f);

            float newGrey = 1f - ((sideOffset.y + sizeY) / (2.0f * sizeY));
            
            if (newGrey > bestSpinValue)
            {
                bestSpinObj = objIter;
                bestSpinValue = newGrey;
            }

            spinObjSides[objIter].GetComponent<Renderer>().material.color = new Color(newGrey, newGrey, newGrey, 1f);

            Vector3 newPos = sideOffset;
            // Depth is one unit less than the side's y, so lower sides get a smaller z; the offset
            // is then rotated by the body's z angle.
            newPos.z = sideOffset.y - 1f;
            spinObjSides[objIter].transform.position = transform.position + Quaternion.Euler(0f, 0f, transform.eulerAngles.z) * newPos;
            
            // Rad2Deg converts radians to degrees, so each side turns with its position on the
            // circle.
            spinObjSides[objIter].transform.localEulerAngles = new Vector3(0f, Mathf.Rad2Deg * newSpin, 0f);
        }

        currentSymbol = (SYMBOLS)bestSpinObj;
    }

    /// <summary>
    /// Keeps the top between 2 and 5 units above the current player in y: below 2 it is pushed up,
    /// above 5 it is pushed down, and above 8 it is moved straight to 8 units ahead. Below a speed
    /// of 5 it is pushed further along its x direction, to the left when x velocity is zero or
    /// negative. Nothing happens if there is no current player.
    /// </summary>
    void FollowAimPlayer()
    {
        float forcePower = 10f;
        HorsePlayer hp = GameController.staticGC.GetCurrentPlayer();
        if (hp != null)
        {
            Vector3 playerRelative = transform.position - hp.transform.position;
            playerRelative.z = 0f;

            float maxAhead = 5f;
            float clampAhead = 8f;
            float minAhead = 2f;
            if (playerRelative.y < minAhead)
            {
                rigid2D.AddForce(new Vector2(0f, forcePower));
            }
            else if (playerRelative.y > maxAhead)
            {
                rigid2D.AddForce(new Vector2(0f, -forcePower));

                if (playerRelative.y > clampAhead)
                {
                    playerRelative.y = clampAhead;
                    transform.position = new Vector3(transform.position.x, playerRelative.y + hp.transform.position.y, transform.position.z);
                }
            }

            if (rigid2D.velocity.magnitude < 5f)
            {
                if (rigid2D.velocity.x > 0.0f)
                {
                    rigid2D.AddForce(new Vector2(forcePower, 0f));
                }
                else
                {
                    rigid2D.AddForce(new Vector2(-forcePower, 0f));
                }
            }
        }
    }

    /// <summary>
    /// Only while the race runs, hitting any object that carries SpawnObjBase plays a barrel-break
    /// clip and makes that object explode; other collisions are left to physics.
    /// </summary>
    void CollideBump(Collision2D coll)
    {
        if ((coll.collider == null) || (coll.collider.gameObject == null))
        {
            return;
        }

        if (!GameController.staticGC.RaceRunning())
        {
            return;
        }

        //  By default we bounce.
        if (coll.collider != null)
        {
            SpawnObjBase spawnObj = coll.collider.GetComponent<SpawnObjBase>();
            if (spawnObj != null)
            {
                GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak);
                spawnObj.Explode();
            }            
        }
    }

    //  Collisions.
    void OnCollisionEnter2D(Collision2D coll)
    {
        CollideBump(coll);
    }

    // Update is called once per frame
    void Update()
    {
        // Pausing pauses the loop, and the SPINNING case below unpauses it once the race runs
        // again.
        if (GameController.staticGC.GamePaused())
        {
            if (ownerHorse != null && ownerHorse.gameObject.activeSelf && audioPlayerLoop.isPlaying)
            {
                audioPlayerLoop.Pause();
            }
        }

        if (GameController.staticGC.RaceRunning())
        {
            if (ownerHorse != null && ownerHorse.gameObject.activeSelf)
            {
                currentStateTimer += Time.deltaTime;
                switch (currentState)
                {
                    case STATES.SPINNING:
                        {
                            if (!audioPlayerLoop.isPlaying)
                            {
                                audioPlayerLoop.UnPause();
                            }
                            else
                            {
                                // Pitch follows the spin rate: at speed 5 with spinSpeed 2 it is 5
                                // * 2 * 0.14 = 1.4.
                                audioPlayerLoop.pitch = (rigid2D.velocity.magnitude * spinSpeed) * 0.14f;
                            }

                        // Spin advances with the spinSpeed from the last frame before it is eased
                        // again; halfway through the 15 second lifetime spinSpeed is 1.25.
                        spin += (rigid2D.velocity.magnitude * spinSpeed) * Time.deltaTime;
                            spinSpeed = Mathf.Lerp(2f, 0.5f, currentStateTimer / lifetime);

                            UpdateSpinObjs();

                            FollowAimPlayer();

                            // Every 0.1 seconds, objects within 3 units of the top are exploded
                            // through the current race track.
                            powerSubTimer -= Time.deltaTime;
                            if (powerSubTimer <= 0f)
                            {
                                powerSubTimer = powerSubTimeMax;
                                bool objExploded = GameController.staticGC.RaceTrackCurrent().ExplodeObjs(transform.position, 3f);
                                if (objExploded)
                                {
                                    GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
                                    GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion, 0.6f);
                                }
                            }

                            if (currentStateTimer > lifetime)
                            {
                                SetState(STATES.FALLING_OVER);
                            }
                        }
                        break;

                    case STATES.FALLING_OVER:
                        {
                            // Made kinematic with zero velocity so physics no longer moves it
                            // while it falls and waits.
                            rigid2D.isKinematic = true;
                            rigid2D.velocity = Vector3.zero;

                            //  Slowly tilt toward the side.
                            float lerpTime = 0.2f;
                            // Tilts the top from 359 to 280 degrees over 0.2 seconds; Mathf.Lerp
                            // clamps its ratio, so the angle holds at 280 if a frame overshoots.
                            topSpinnerObj.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(359, 280, currentStateTimer / lerpTime));

                            if (currentStateTimer > lerpTime)
                            {
                                SetState(STATES.FALLEN);
                            }
                        }
                        break;

                    case STATES.FALLEN:
                        {
                            rigid2D.isKinematic = true;
                            rigid2D.velocity = Vector3.zero;

                            float maxTime = 0.5f;
                            // After half a second on its side, the top explodes, hides its art,
                            // plays the symbol's clip and applies it: SHIN calls RoseHurt on the
                            // owner horse, GIMMEL collects all roses for the current player, HEY
                            // collects half of them, and NUN does nothing.
                            if (currentStateTimer > maxTime)
                            {
                                GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
                                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion, 0.6f);
                                FxContainer.staticThis.explosionList.Spawn(gameObject.transform.position);
                                artObjs.gameObject.SetActive(false);

                                //  Play audio.
                                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioHebrew[(int)currentSymbol]);

                                switch (currentSymbol)
                                {
                                    case SYMBOLS.SHIN:
                                        ownerHorse.RoseHurt();
                                        break;

                                    case SYMBOLS.GIMMEL:
                                        GameController.staticGC.RaceTrackCurrent().CollectAllRoses(GameController.staticGC.GetCurrentPlayer());
                                        break;

                                    case SYMBOLS.NUN:
                                        break;

                                    case SYMBOLS.HEY:
                                        GameController.staticGC.RaceTrackCurrent().CollectHalfRoses(GameController.staticGC.GetCurrentPlayer());
                                        break;
                                }
                                SetState(STATES.AWARD);
                            }
                        }
                        break;

                    // Reached on the frame after the award, so the award runs once before the
                    // object is destroyed.
                    case STATES.AWARD:
                        {
                            ownerHorse = null;
                            StopSounds();
                            Destroy(gameObject);
                        }
                        break;
                }
            }
            else
            {
                // The owner horse is gone or inactive, so the top removes itself.
                StopSounds();
                Destroy(gameObject);
            }
        }
    }
}
