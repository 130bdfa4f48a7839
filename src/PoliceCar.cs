/*
 * Drives a police car that chases the current player while a race runs and is not paused. Every
 * bumpTime seconds Update picks a side from where the player lies relative to the car's right axis
 * and calls AddHoofForceLeft or AddHoofForceRight, which add a local push and a turning torque.
 * The first rigidbody or player contact after TurnOn plays one talk clip from a shared rotating
 * index. A glue trigger raises drag for a second through a countdown that Update advances. Smashed
 * knocks the car away from the pusher, and the finish trigger turns it off.
 */
using UnityEngine;
using System;

public class PoliceCar : SpawnObjBase
{
        static float pushTorqueStart = 0.5f; 
        static float pushTorqueUpgrade = 0.02f;

    public GameObject spinnerLeft;
    public GameObject spinnerRight;
    static float spinLightSpeed = 100f;
    bool bumpedPlayer = false;

    /// <summary>
    /// Turning torque for each hoof push, scaled by runSpeedMod; the left push applies its
    /// negative.
    /// </summary>
    float pushTorque = 15f;
    float runSpeedMod = 1f;
    /// <summary>
    /// Local-space push: x acts along the car's right axis and y sideways, with y negated for a
    /// left push.
    /// </summary>
    Vector2 pushVec = new Vector2(30f, 35f); 
    float bumpTime = 0.25f;
    float bumpTimer;
    float aimTorque = 5f;

    static float linearDrag = 2f;
    static float linearDragGlue = 5f;
    static float angularDrag = 2f;
    static float angularDragGlue = 5f;
    void Start()
    {
        rigid2D = gameObject.GetComponent<Rigidbody2D>();
        float armMass = 0.15f;
        float fallMaxV = 0.2f;
        float recoverV = 0.2f;
        if (GameController.DebugLog)
            Debug.Log(" POLICE START ");
    }


    float lastBumpTimer;
    float lastBumpLong = 1.5f;

    public override void SetIceFrozen() {
    }
    public override void SetNotIceFrozen() {
    }

    /// <summary>
    /// Moves src toward zero by decelV per second and clamps at zero so it never overshoots; src
    /// 0.1, decelV 5, deltaTime 0.05 gives -0.15, clamped to 0.
    /// </summary>
    float DecelValue(float src, float decelV)
    {
        if (src > 0f)
        {
            src -= Time.deltaTime * decelV;
            if (src < 0f)
                src = 0f;
        }
        else if (src < 0f)
        {
            src += Time.deltaTime * decelV;
            if (src > 0f)
                src = 0f;
        }
        return src;
    }

    public override void TurnOn(Vector3 startPos)
    {
        base.TurnOn(startPos);
        transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f,360f));

        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioPoliceSiren);
        // Clearing the flag lets this activation play one talk clip again.
        bumpedPlayer = false;

    }
    float touchedGlueTimer;
    float touchedGlueTimeMax = 1f;

    bool lastHoofLeft = true;
    /// <summary>
    /// After this many seconds in the current state, hoof pushes only turn the car and stop driving
    /// it.
    /// </summary>
    float seekTime = 15f;

    void Update()
    {
        // All timers freeze while the car is off, the race is stopped or the game is paused.
        if ((currentState == STATES.OFF) || (GameController.staticGC.RaceRunning() == false) || (GameController.staticGC.GamePaused()))
            return;

        UpdateTouchedGlue();
        currentStateTimer += Time.deltaTime;
        if (bumpTimer > 0) {
            bumpTimer -= Time.deltaTime; 
        }
        lastBumpTimer += Time.deltaTime;
        if (GameController.staticGC.RaceRunning())
        {
            // The right light turns at 200 degrees per second and the left at 100.
            spinnerRight.transform.eulerAngles = new Vector3(0f,0f, spinnerRight.transform.eulerAngles.z + 2f * Time.deltaTime * spinLightSpeed );
            spinnerLeft.transform.eulerAngles = new Vector3(0f,0f, spinnerLeft.transform.eulerAngles.z + 1f * Time.deltaTime * spinLightSpeed );
            if (bumpTimer <= 0) {
                // The timer is reset before the player check, so a skipped push still waits a full
                // interval.
                bumpTimer = bumpTime;

                Vector3 forceVecV3 = new Vector3(0f,1f,gameObject.transform.position.z);
                if (forceVecV3 != Vector3.zero) {
                    forceVecV3.Normalize();
                    float forceMag = 30f;
                    forceVecV3 = forceMag * forceVecV3;
                    Vector2 forceVec = new Vector2(forceVecV3.x,forceVecV3.y);
                    HorsePlayer hp = GameController.staticGC.GetCurrentPlayer();
                    Vector3 towardsVec = hp.transform.position - transform.position;
                    towardsVec.z = 0;
                    // A player exactly on the car gives no direction, so this frame's push is
                    // skipped.
                    if (towardsVec.magnitude == 0f)
                        return;
                    
                    // The sign of z shows which side the player is on: right (1,0,0) and toward
                    // (0,2,0) give z = 2, so the right push adds positive torque and swings the
                    // right axis toward the player.
                    Vector3 anglePosV3 = Vector3.Cross(gameObject.transform.right,towardsVec);
                    float dp = Vector3.Dot(towardsVec,gameObject.transform.right);
                    if (anglePosV3.z > 0) {
                        AddHoofForceRight();
                    } else {
                        AddHoofForceLeft();
                    }
                }
            }
        }
    }

    void CollideBump(Collision2D coll)
    {


        // Any collider with an attached rigidbody counts, not only the player.
        if (coll.collider.attachedRigidbody != null || coll.collider.GetComponent<HorsePlayer>() != null)
        {
            // The index is shared by all cars and wraps to 0 at the length of audioPoliceTalk.
            if (bumpedPlayer == false) {
                bumpedPlayer = true;
                GameController.staticGC.PlayAudioClip (GameController.staticGC.audioPoliceTalk[GameController.policeTalkIndex]);
                GameController.policeTalkIndex++;
                if (GameController.policeTalkIndex >= GameController.staticGC.audioPoliceTalk.Length)
                    GameController.policeTalkIndex = 0;
                
            }
            return;

        }
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {     
        base.OnCollisionEnter2D (coll);
        CollideBump(coll);
    }
    /// <summary>
    /// Stay contacts also reach CollideBump, but bumpedPlayer keeps it to one clip per activation.
    /// </summary>
    void OnCollisionStay2D(Collision2D coll)
    {     
        CollideBump(coll);
    }
    

    public override void HitFinishLine()
    {
    }
    public override void HitFinishLineTrigger()
    {
        // Reaching the finish trigger removes the car through TurnOff, while HitFinishLine does
        // nothing.
        TurnOff();
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if(other == null)
            return;
        if (other.gameObject == null)
            return;
        if(GameController.staticGC.RaceRunning() == false)
            return;

        GlueObj glueObj = other.GetComponent<GlueObj>();
        if (glueObj != null)
        {
            StartTouchedGlue();
        }
    }

    void StartTouchedGlue()
    {
        touchedGlueTimer = touchedGlueTimeMax;
    }

    /// <summary>
    /// Holds glue drag for touchedGlueTimeMax seconds; on the frame the timer crosses zero it
    /// restores the static default drag values, not whatever was set before.
    /// </summary>
    void UpdateTouchedGlue()
    {
        if (touchedGlueTimer > 0f)
        {
            rigid2D.drag = linearDragGlue;
            rigid2D.angularDrag = angularDragGlue;
            touchedGlueTimer -= Time.deltaTime;
            if (touchedGlueTimer <= 0f)
            {
                rigid2D.drag = linearDrag;
                rigid2D.angularDrag = angularDrag;
            }
        }
    }



    public void AddHoofForceLeft()
    {                
        if(GameController.staticGC.RaceRunning() == false)
            return;

        Vector2 pushTotal = new Vector2(runSpeedMod * pushVec.x , runSpeedMod * -pushVec.y);
        // Forward push only while active and within seekTime; the torque below applies regardless.
        if ((currentState == STATES.ACTIVE) && currentStateTimer < seekTime) 
            rigid2D.AddRelativeForce(pushTotal);
        rigid2D.AddTorque(runSpeedMod * -pushTorque);
        lastHoofLeft = true;

    }

    public override bool Explode()
    {
        return false;
    }


    public override bool Smashed(GameObject smashObj, GameObject pushObj)
    {
        Vector3 forceVec = new Vector3(0f,0f,0f);
        // With no pushObj the vector stays zero, no force is added, yet true is still returned.
        if (pushObj != null) {
            forceVec = transform.position - pushObj.gameObject.transform.position;
        }

        if (forceVec.magnitude > 0f)
        {
            float forceMag = 150f;
            forceVec.Normalize();
            // Pusher at (0,0) and car at (3,4) normalize to (0.6,0.8), giving a force of (90,120).
            forceVec = forceMag * forceVec;
            if (rigid2D != null) {
                rigid2D.AddForce (new Vector2 (forceVec.x, forceVec.y));
                float torqueMax = 25f;
                float torqueV = UnityEngine.Random.Range (-torqueMax, torqueMax);
                rigid2D.AddTorque (torqueV);
            }
        }
        return true;
    }


    public void AddHoofForceRight()
    {                
        if(GameController.staticGC.RaceRunning() == false)
            return;

        Vector2 pushTotal = new Vector2(runSpeedMod * pushVec.x , runSpeedMod * pushVec.y);
        if ((currentState == STATES.ACTIVE) && currentStateTimer < seekTime) 
            rigid2D.AddRelativeForce(pushTotal);
        rigid2D.AddTorque(runSpeedMod * pushTorque);
        lastHoofLeft = false;

    }
}
