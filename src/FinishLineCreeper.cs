/*
 * Moves a finish line that creeps up behind the player during a race and can be frozen or punched
 * to halt it. StartRace resets the line and waits until the race has run more than 10 units, then
 * starts the race proper and enters RACE_ACTIVE. Each active frame counts down the frozen and
 * punched timers, plays break effects when they end, and creeps upward only when neither is
 * running. ActiveUpdate then keeps the line no lower than a floor below the camera and fades it
 * near that floor. The same two timers decide CanHitPlayer.
 */
using UnityEngine;
using System;

public class FinishLineCreeper : MonoBehaviour
{
    //  Constants
    public float creepSpeed = 1.5f;
    /// <summary>
    /// Distance of the floor below the camera; LockToLeft resets it to 10.5 each active frame and
    /// adds 0.5 each for frozen and punched, while Start uses the initial 10 for the reset offset.
    /// </summary>
    float leftOffset = 10f;
    float leftOffsetFrozen = 0.5f;
    float followAlpha = 0.25f;
    float fullAlpha = 1f;
    float targetAlpha = 1f;
    float distToFade = 2f;
    /// <summary>
    /// Both distances are 2, so fading and the keep-rank flag switch on the same frame.
    /// </summary>
    float distKeepRank = 2f;

    public GameObject stripeArt1;
    public GameObject stripeArt2;

    public GameObject frozenArt;
    static float frozenTimeMax = 10f;

    public GameObject bandAid;
    static float punchedTimeMax = 2f;
    public FxBarrelChunks bandAidChunk;

    //  State
    FinishLineCreeper.STATE currentState;
    float currentStateTime;

    bool playerKeepsRank;
    float oldDist;

    Vector3 posOffset;

    
    float frozenTime;

    float punchedTime;

    //  State Methods.

    void Start()
    {
        SetState(FinishLineCreeper.STATE.INIT);

        //  Start position relative to parent.
        posOffset = new Vector3(0f, -leftOffset, -0.95f);

        frozenArt.gameObject.SetActive(false);
        bandAid.gameObject.SetActive(false);
        bandAidChunk.gameObject.SetActive(false);
    }

    void SetState(STATE newState)
    {
        currentStateTime = 0f;
        currentState = newState;
    }

    public bool CanHitPlayer()
    {
        return (IsFrozen() == false) && (IsPunched() == false);
    }

    public bool ChasingPlayer()
    {
        return (currentState == STATE.RACE_ACTIVE);
    }

    void LockToLeft()
    {
        float screenRatio = ((float)Screen.width / (float)Screen.height);        
        leftOffset = 10.5f;
        if (frozenTime > 0f)
        {
            leftOffset += leftOffsetFrozen;
        }

        if (punchedTime > 0f)
        {
            leftOffset += leftOffsetFrozen;
        }
    }

    public void ResetToStart()
    {
        // Depends on posOffset, so it must come after Start.
        gameObject.transform.position = transform.parent.position + posOffset;
        targetAlpha = followAlpha;
        playerKeepsRank = false;
        frozenTime = 0f;
        frozenArt.gameObject.SetActive(false);
        punchedTime = 0f;
        bandAid.gameObject.SetActive(false);
        SetAlphaRaw(targetAlpha);
    }

    /// <summary>
    /// Cutting a running timer to 0.1 lets RACE_ACTIVE end it within a few frames, so the usual
    /// thaw or band-aid effects still play.
    /// </summary>
    public void StopAllPowers()
    {
        if (frozenTime > 0f)
        {
            frozenTime = 0.1f;
        }

        if (punchedTime > 0f)
        {
            punchedTime = 0.1f;
        }
    }

    public void SetFrozen()
    {
        frozenTime = frozenTimeMax;
        frozenArt.gameObject.SetActive(true);
        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioFreeze);
    }

    public bool IsFrozen()
    {
        return (frozenTime > 0f);
    }

    /// <summary>
    /// hitX places the band-aid along the line; its y and z stay as they are.
    /// </summary>
    public void SetPunched(float hitX)
    {
        punchedTime = punchedTimeMax;
        bandAid.gameObject.SetActive(true);
        bandAid.gameObject.transform.position = new Vector3(hitX, bandAid.gameObject.transform.position.y, bandAid.gameObject.transform.position.z);
    }

    public bool IsPunched()
    {
        return (punchedTime > 0f);
    }

    public void StartRace()
    {
        //  Check to see if IAP Ads are owned - if so, start allowing ads for the non-vidoe ones.
        Purchaser.staticThis.CheckOwnsRemoveTVAds();

        ResetToStart();
        SetState(FinishLineCreeper.STATE.RACE_WAIT_START);
    }

    public void EndRace()
    {
        ResetToStart();
        SetState(FinishLineCreeper.STATE.RACE_END);
    }

    void SetAlphaRaw(float newalpha)
    {
        stripeArt1.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, newalpha);
        stripeArt2.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, newalpha);
    }

    /// <summary>
    /// Moves the stripe alpha 5 percent of the way to the target on each call, so a change from 1
    /// to 0.25 eases over many frames.
    /// </summary>
    void SetAlpha(float newalpha)
    {
        float actualAplha = stripeArt1.gameObject.GetComponent<Renderer>().material.color.a;
        actualAplha = Mathf.Lerp(actualAplha, newalpha, 0.05f);
        SetAlphaRaw(actualAplha);
    }

    public bool PlayerKeepsRank()
    {
        return playerKeepsRank;
    }

    void ActiveUpdate()
    {
        LockToLeft();

        // The floor is the camera y less leftOffset. newDist is taken before the snap, so a line
        // that was left behind counts as far and shows at full alpha on this frame.
        Vector3 camPos = GameController.staticGC.camera2D.transform.position - new Vector3(0, leftOffset, 0f);
        float newDist = Mathf.Abs(camPos.y - gameObject.transform.position.y);
        if (camPos.y > gameObject.transform.position.y)
        {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, camPos.y, gameObject.transform.position.z);
        }

        if (punchedTime > 0f)
        {
            // While punched, the line slides 20 percent per frame toward the floor, which can pull
            // it back down.
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, Mathf.Lerp(gameObject.transform.position.y, camPos.y, 0.2f), gameObject.transform.position.z);
        }

        //  Fade if close.
        if (newDist < distToFade)
        {
            targetAlpha = followAlpha;
        }
        else
        {
            targetAlpha = fullAlpha;
        }

        //  Player escape.
        if (newDist < distKeepRank)
        {
            if (playerKeepsRank == false)
            {
                SaveLoadObj.savedGame.gameData.finishEscaped++;
            }

            playerKeepsRank = true;
        }
        else
        {
            playerKeepsRank = false;
        }

        SetAlpha(targetAlpha);
        oldDist = newDist;
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentState)
        {
            // INIT lasts one frame before WAITING, where Update does nothing until StartRace.
            case STATE.INIT:
                SetState(STATE.WAITING);
                SetAlpha(1f);
                break;


            case STATE.RACE_WAIT_START:
                // RACE_WAIT_START runs ActiveUpdate but does not creep; creeping starts only after
                // the race has covered over 10 units.
                if (GameController.staticGC.raceRunDist > 10f)
                {
                    //  start real around here.
                    GameController.staticGC.RaceStartReal();
                    SetState(STATE.RACE_ACTIVE);
                }

                ActiveUpdate();
                break;

            case STATE.RACE_ACTIVE:
                if (frozenTime > 0f)
                {
                    frozenTime -= Time.deltaTime;
                    if (frozenTime <= 0f)
                    {
                        frozenArt.gameObject.SetActive(false);
                        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioFreezeBreak);

                        //  Scatter ice chunks along the line.
                        Vector3 startPos = new Vector3(-13f, 1f, 0f);
                        float offsetX = 1f;
                        float chunkWidth = 13f;
                        int chunkCount = 20;
                        float xMove = (chunkWidth * 2f) / chunkCount;
                        for (int iter = 0; iter < chunkCount; iter ++)
                        {
                            Vector3 newDir = new Vector3(UnityEngine.Random.Range(-offsetX, offsetX), UnityEngine.Random.Range(-offsetX, offsetX), 0f);
                            Vector3 newPos = newDir + frozenArt.transform.position + new Vector3(startPos.x, startPos.y, 0f);
                            FxSpawnHelp.staticThis.startDir = newDir;
                            FxContainer.staticThis.iceChunkList.Spawn(newPos);
                            startPos.x += xMove;
                        }
                    }
                }


                if (punchedTime > 0f)
                {
                    punchedTime -= Time.deltaTime;
                    if (punchedTime <= 0f)
                    {
                        bandAid.SetActive(false);

                        // Two copies of the band-aid chunks are made, each set to destroy itself
                        // when it turns off.
                        FxBarrelChunks chunks = GameObject.Instantiate(bandAidChunk, bandAid.transform.position, bandAid.transform.rotation);
                        chunks.gameObject.SetActive(true);
                        chunks.TurnOn(bandAid.transform.position);
                        chunks.destroyTurnOff = true;

                        chunks = GameObject.Instantiate(bandAidChunk, bandAid.transform.position, bandAid.transform.rotation);
                        chunks.gameObject.SetActive(true);
                        chunks.TurnOn(bandAid.transform.position);
                        chunks.destroyTurnOff = true;
                    }
                }

                // The line creeps at creepSpeed units per second only while it is neither frozen
                // nor punched.
                if ((frozenTime <= 0f) && (punchedTime <= 0f))
                {
                    gameObject.transform.position = gameObject.transform.position + new Vector3(0f, creepSpeed * Time.deltaTime, 0f);
                }
                ActiveUpdate();
                break;
        }
    }

    //  Constants
    enum STATE
    {
        INIT,
        WAITING,
        RACE_WAIT_START,
        RACE_ACTIVE,
        RACE_END
    }
}
