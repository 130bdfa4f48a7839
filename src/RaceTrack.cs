/*
 * Base race track that holds the ordered checkpoints, horse start points and environment and breed
 * settings. Start picks the end checkpoint, gives each assigned checkpoint its array index, and
 * marks direct child dirt clods as respawners. Init and CleanUp park the track off-screen and
 * deactivate it. PrepareRace activates it at the origin and sets the alpha of the party HUD and
 * the party pause menu. The other virtual hooks are empty or return false.
 */
using UnityEngine;

public class RaceTrack : MonoBehaviour
{
    public RaceCheckpoint raceGoalEnd;

    public RaceCheckpoint[] raceGoals = new RaceCheckpoint[7];

    public GameObject[] horseStart = new GameObject[4];

    protected bool training;

    public enum ENV_TYPE
    {
        NOTHING,
        SNOW
    }

    public GameObject backBlocker;

    public PartyPauseHelper partyPauseHelper;

    public bool needsDarkHud;

    protected Vector3 offScreenPos = new Vector3(50.0f, 0.0f, 0.0f);
    protected Vector3 onScreenPos = new Vector3(0.0f, 0.0f, 0.0f);

    public PickerMenu.PARTY_BREED_TYPE breedType;
    public ENV_TYPE envType;

    // Use this for initialization
    public virtual void Start()
    {
        if (GameController.debugTest)
        {
            // In debug test mode the first checkpoint ends the race, which shortens test runs.
            raceGoalEnd = raceGoals[0];

        }
        else
        {
            // If the last slot is unassigned, raceGoalEnd stays null; the check below only guards
            // the log.
            raceGoalEnd = raceGoals[raceGoals.Length - 1];
        }
        if (raceGoalEnd != null)
        {
            if (GameController.DebugLog)
            {
                Debug.Log("RaceTrack end goal " + raceGoalEnd.name);
            }
        }

        for (int i = 0; i < raceGoals.Length; i++)
        {
            if (raceGoals[i] != null)
            {
                // Null slots keep their gap, so with the default 7 slots the indices are always
                // the array positions 0 to 6.
                raceGoals[i].checkpointIndex = i;
            }
        }

        InitRespawnerDirtClods();
    }

    public virtual ENV_TYPE GetEnvType()
    {
        return envType;
    }

    public virtual void CollectAllRoses(HorsePlayer attractPlayer)
    {

    }

    public virtual void CollectHalfRoses(HorsePlayer attractPlayer)
    {

    }

    public virtual bool SpawnBossMode()
    {
        return false;
    }
        
    public virtual void WatchedTVAd()
    {
    }

    public virtual void BlockSpawning(float blockTime)
    {
    }

    public virtual void IceObjs(Vector3 newPos, float explodeRadius)
    {
    }

    public virtual bool ExplodeObjs(Vector3 newPos, float explodeRadius)
    {
        return false;
    }

    public virtual void PushObjs(Vector3 newPos, float pushRadius, Vector2 newForce)
    {
    }

    void InitRespawnerDirtClods()
    {
        foreach (Transform child in transform)
        {
            // Only direct children are checked, not deeper descendants.
            DirtClod dirtClod = child.gameObject.GetComponent<DirtClod>();

            if (dirtClod != null)
            {
                dirtClod.respawner = true;
            }
        }
    }

    public virtual void SpawnSingleRose(Vector3 newPos)
    {

    }

    public virtual void SpawnSingleRoseGold(Vector3 newPos)
    {

    }

    public void Init()
    {
        CleanUp();
    }

    public virtual void CleanUp()
    {
        //just moves tracks offscreen
        gameObject.transform.position = offScreenPos;
        
        // The track is moved first and then deactivated, so a parked track is both off-screen and
        // inactive.
        gameObject.SetActive(false);

        if (GameController.DebugLog)
        {
            Debug.Log("CleanUp(), race track " + name);
        }
    }

    public virtual void PrepareRace()
    {
        gameObject.SetActive(true);
        gameObject.transform.position = onScreenPos;
        if (GameController.DebugLog)
        {
            Debug.Log("PrepareRace, race track " + name);
        }

        // Without a PartyPauseHelper the alpha goes back to 1.0, so a fade left by an earlier
        // track does not carry over.
        if (partyPauseHelper != null)
        {
            RaceHUDParty.SetAlphaChildren(GameController.staticGC.raceHudParty.gameObject, partyPauseHelper.hudAlpha);
            RaceHUDParty.SetAlphaChildren(GameController.staticGC.pauseMenuParty.gameObject, partyPauseHelper.hudAlpha);
        }
        else
        {
            RaceHUDParty.SetAlphaChildren(GameController.staticGC.raceHudParty.gameObject, 1.0f);
            RaceHUDParty.SetAlphaChildren(GameController.staticGC.pauseMenuParty.gameObject, 1.0f);
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        
    }
}
