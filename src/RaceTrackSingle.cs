/*
 * Builds an endless vertically scrolling race track and spawns its hazards. Each frame, Update
 * finds the highest and lowest track sections and destroys sections that have fallen below the
 * camera. When the camera nears the top section, a new section of the current track style is
 * placed above it in a freed slot, and that section may trigger rose, obstacle and hazard spawns.
 * What spawns depends on the track style, the difficulty index and the rank index, which rise with
 * distance and time. A spawn-state machine clears the road before each turkey boss stretch.
 * PrepareRace must run before Update, and CleanUp rebuilds the per-run state for the next run.
 */
using UnityEngine;

public class RaceTrackSingle : RaceTrack
{
    /// <summary>
    /// Filled once by GatherAllLists from child components. IceObjs, ExplodeObjs and PushObjs walk
    /// these lists to reach every spawner at once.
    /// </summary>
    private BarrelPatternController[] controllerList;
    private ObjSpawner[] spawnerList;
    public BarrelPatternController rosePatternController, barrelPatternController, trafficConePatternController, carPatternController, tobaccoPatternController;
    public ObjSpawner goldRoseSpawner, pendulumSpawner, snowTreeSpawner, snowBallSpawner, frozenLakeSpawner,
        glueSpawner, dogSpawner, carSpawner, strawSpawner, spotlightSpawner, drumSpawner,
        flipperSpawner, butterflySpawner, bikerSpawner, turtleSpawner;
    public RoadBumper roadBumperCopy;
    public ObjSpawner teapotSpawner, policeSpawner, TVAdSpawner, turkeySpawner;
    /// <summary>
    /// Indexed by (int)trackStyle whenever a new section is made, and its Length sets the size of
    /// trackStyleArranged, so each style in play needs an entry at its enum position.
    /// </summary>
    public RaceTrackSection[] trackStraightCopyObj = new RaceTrackSection[2];
    /// <summary>
    /// Templates cloned by PrepareRace. Entry 0's x also serves as the horizontal centre for power
    /// item drops.
    /// </summary>
    public RaceTrackSection[] trackSections = new RaceTrackSection[5];
    /// <summary>
    /// Live sections. A slot is null after its section is destroyed and is refilled by Update.
    /// PrepareRace fills the first trackSections.Length slots, so this array must be at least that
    /// long.
    /// </summary>
    public RaceTrackSection[] trackSectionsWorking = new RaceTrackSection[10];
    /// <summary>
    /// Static and always either 1 or -1. RandomizeTeapots rerolls it, and the second teapot ring
    /// uses the opposite sign.
    /// </summary>
    static int spinDirTeapots = 1;

    TRACK_STYLE trackStyle = startingTrackStyle;
    
    /// <summary>
    /// How far raceRunDist must advance within one style before UpdateTrackStyle moves to the next
    /// style.
    /// </summary>
    float trackStyleDistChange = 120;

    /// <summary>
    /// farRightBuffer is how far above the camera the track is kept built. farLeftBuffer is how far
    /// below the camera sections are destroyed, and every spawner call also receives it.
    /// </summary>
    float farRightBuffer = 15, farLeftBuffer = 15;

    /// <summary>
    /// Vertical gap between consecutive sections. In TOBACCO style it is also the amount added to
    /// sectionDistMiniCheck for each section.
    /// </summary>
    float sectionAddY = 5.9f;

    static int segmentCountBarrelMax = 1;
    int segmentCountBarrel = segmentCountBarrelMax;

    /// <summary>
    /// Chooses teapots over tobacco patterns in TOBACCO style. RandomizeTeapots flips it only after
    /// more than 6 solo races.
    /// </summary>
    bool makingTeapots;

    /// <summary>
    /// Each variant counter cycles from 0 up to max-1 and then wraps to 0.
    /// </summary>
    static int mainStTypeMax = 5, bridgeTypeMax = 5, barnTypeMax = 5;
    /// <summary>
    /// PrepareRace draws makeSpotIndex with the integer Random.Range, whose upper bound is
    /// exclusive, so with a max of 6 it lands between 0 and 4.
    /// </summary>
    public static int makeSpotMax = 6, makeSpotIndex = 2;

    /// <summary>
    /// -1 means no top section or no free slot has been found yet.
    /// </summary>
    int farRightIndex = -1, farLeftIndex = -1;


    public TutorialManager tutorialManager;

    public GroundMessage bossGroundMessage, distGroundMessage;

    int redRosesMadeGold;
    int redRoseMaxForGold = 80;

    /// <summary>
    /// raceRunDist at or beyond which the next rose group also gets a gold rose.
    /// </summary>
    int newGoldRoseDist;
    int newPoliceDist;

    /// <summary>
    /// Static. CleanUp sets it each run to 500 or 1200.
    /// </summary>
    static int minPoliceDist = 500;
    /// <summary>
    /// Past this distance, each police spawn has a one-in-three chance of an extra car.
    /// </summary>
    const int maxPoliceDist = 2000;

    int newTVAdDist;
    static int minTVAdDist;
    /// <summary>
    /// Past this distance a TV ad spawn may add a second ad, and past 1.5 times this distance it
    /// may add a third.
    /// </summary>
    const int maxTVAdDist = 750;

    /// <summary>
    /// Counts new sections in REGULAR state. With a max of 1, sections alternate: the count reaches
    /// 1 and the section gets obstacles, then it reaches 2 and the section gets roses and the count
    /// resets to 0.
    /// </summary>
    int segmentCountMakeRoses;
    int segmentCountMakeRosesMax = 1;

    float distLastItem;
    /// <summary>
    /// The SPIN_DAMPING upgrade widens the water drop gap from 120 up to 220. The _all values add
    /// up to 200 more as the run approaches 1000.
    /// </summary>
    const float waterItemDistMax_upgrade = 220, waterItemDistMin_upgrade = 120;
    const float waterItemDistMax_all = 1000, waterItemDistExtra_all = 200;
    /// <summary>
    /// Distances in raceRunDist at which the next power item and the next water item drop.
    /// </summary>
    float distForItem = 100, distForItemWater = 100, distLastItemWater;

    /// <summary>
    /// Set by IncreaseDifficulty. The next section that is eligible for obstacles spawns none, and
    /// the flag is cleared afterwards.
    /// </summary>
    bool difficultyJustChanged;

    /// <summary>
    /// In TOBACCO style the check value accumulates section gaps and raises the static mini index,
    /// up to 3, once it passes the change value. IncreaseDifficulty resets both.
    /// </summary>
    float sectionDistMiniChange = 25, sectionDistMiniCheck;
    public static int sectionDistMiniIndex;

    int trackStyleIndex;
    /// <summary>
    /// Order in which track styles are played. It is rebuilt and shuffled by CleanUp and shuffled
    /// again on every full loop.
    /// </summary>
    RaceTrackSingle.TRACK_STYLE[] trackStyleArranged;

    float trackStyleDist, trackStyleDistStart;

    public static int difficultyIndex;
    public static float difficultyDistanceActive, difficultyDistanceStart;
    /// <summary>
    /// Distance to cover at each difficulty index before the index is raised by distance: 20 for
    /// index 0, then 100 for each index up to 5. Past index 5, only style changes raise the
    /// difficulty.
    /// </summary>
    float[] difficultyDistance = { 20, 100, 100, 100, 100, 100 };

    public static int rankIndex;
    public static float rankTimeActive,rankTimeReductionActive;
    /// <summary>
    /// Seconds of cooldown after ReduceRank. During the cooldown the rank timer does not run.
    /// </summary>
    public static float rankTimeReduction = 6;
    /// <summary>
    /// Seconds spent at each rank before it rises: 0 to 1 after 10, 1 to 2 after 10, 2 to 3 after
    /// 25 and 3 to 4 after 50. Rank stops rising at 4.
    /// </summary>
    float[] rankTimes = { 10, 10, 25, 50 };

    int gameLoopCount;
    int segmentTotalCount;
    int mainStType, bridgeType, barnType;

    /// <summary>
    /// The boss stretch runs from nextBossStartDist to bossEndDist. NewBossDist always puts the end
    /// 100 past the start.
    /// </summary>
    int nextBossStartDist = 200;
    int bossEndDist = 300;
    int bossCount = 1;

    enum SPAWN_STATE
    {
        REGULAR,
        PRE_BOSS,
        BOSS
    }

    /// <summary>
    /// Set by BlockSpawning and counted down every frame in Update.
    /// </summary>
    float spawningBlockedTimer;

    SPAWN_STATE spawnState = SPAWN_STATE.REGULAR;
    /// <summary>
    /// Seconds since the last SetSpawnState. PRE_BOSS waits on it.
    /// </summary>
    float spawnStateTimer;

    /// <summary>
    /// Snow effects are spawned at most once per fxTimeMax seconds.
    /// </summary>
    float fxTimer, fxTimeMax = 0.5f;

    void Start()
    {

    }

    /// <summary>
    /// Clones the section templates into the working array and picks a spawn spot. It then places
    /// the first boss at 900, gathers the child spawners and returns to REGULAR state with no top
    /// or free slot known.
    /// </summary>
    public override void PrepareRace()
    {
        base.PrepareRace();
        segmentTotalCount = 0;
        segmentCountBarrel = segmentCountBarrelMax;

        for (int i = 0; i < trackSections.Length; i++)
        {
            // Each clone sits slightly nearer the camera than the one before: i=0 gets z-0.01 and
            // i=4 gets z-0.05, so overlapping sections stay at distinct depths.
            Vector3 newPos = trackSections[i].transform.position + new Vector3(0, 0, -.01f - i * .01f);
            trackSectionsWorking[i] = Instantiate(trackSections[i], newPos, Quaternion.identity);
            trackSectionsWorking[i].gameObject.SetActive(true);
            trackSectionsWorking[i].transform.parent = transform;
            trackSectionsWorking[i].transform.eulerAngles = new Vector3(0, 0, 90);
        }

        makeSpotIndex = Random.Range(0, makeSpotMax - 1);

        if (GameController.DebugLog)
            Debug.Log($"PrepareRace , track style picked {trackStyle}");

        bossCount = 1;
        // Boss starts at 900 and ends at 1000.
        NewBossDist(900);

        // Must run before any Ice, Explode or Push call, because those methods index both lists.
        GatherAllLists();

        SetSpawnState(SPAWN_STATE.REGULAR);
        farRightIndex = -1;
        farLeftIndex = -1;
    }

    /// <summary>
    /// Counts matching components on the direct children, sizes the array, then fills it in a
    /// second pass. This is done separately for controllers and spawners. Because of the null check
    /// it runs only on the first call, so children added later are not included.
    /// </summary>
    void GatherAllLists()
    {
        if (controllerList == null)
        {
            int counter = 0;
            foreach (Transform child in transform)
            {
                BarrelPatternController controller = child.gameObject.GetComponent<BarrelPatternController>();
                if (controller != null)
                    counter++;
            }

            controllerList = new BarrelPatternController[counter];
            counter = 0;
            foreach (Transform child in transform)
            {
                BarrelPatternController controller = child.gameObject.GetComponent<BarrelPatternController>();
                if (controller != null)
                {
                    controllerList[counter] = controller;
                    counter++;
                }
            }


            counter = 0;
            foreach (Transform child in transform)
            {
                ObjSpawner spawner = child.gameObject.GetComponent<ObjSpawner>();
                if (spawner != null)
                    counter++;
            }

            spawnerList = new ObjSpawner[counter];
            counter = 0;
            foreach (Transform child in transform)
            {
                ObjSpawner spawner = child.gameObject.GetComponent<ObjSpawner>();
                if (spawner != null)
                {
                    spawnerList[counter] = spawner;                    
                    counter++;
                }
            }
        }
    }

    public override void IceObjs(Vector3 newPos,float explodeRadius)
    {
        for(int i = 0; i < controllerList.Length; i++)
            controllerList[i].objSpawner.SetIcedObjsAll(newPos,explodeRadius);        
        for (int i = 0; i < spawnerList.Length; i++)
            spawnerList[i].SetIcedObjsAll(newPos, explodeRadius);
    }
    
    /// <summary>
    /// Sums the explode counts from every pattern spawner and plain spawner. Returns true when at
    /// least one object exploded.
    /// </summary>
    public override bool ExplodeObjs(Vector3 newPos, float explodeRadius)
    {
        int explodeCount = 0;
        for (int i = 0; i < controllerList.Length; i++)
            explodeCount+=controllerList[i].objSpawner.ExplodeObjs(newPos, explodeRadius);
        for (int i = 0; i < spawnerList.Length; i++)
            explodeCount += spawnerList[i].ExplodeObjs(newPos, explodeRadius);
        return explodeCount > 0;
    }

    public override void PushObjs(Vector3 newPos, float pushRadius,Vector2 newForce)
    {
        for (int i = 0; i < controllerList.Length; i++)
            controllerList[i].objSpawner.PushObjs(newPos, pushRadius,newForce);
        for (int i = 0; i < spawnerList.Length; i++)
            spawnerList[i].PushObjs(newPos, pushRadius,newForce);
    }

    /// <summary>
    /// This reads the env type of the top section; before the first Update after PrepareRace
    /// (farRightIndex -1) it is the track's own.
    /// </summary>
    public override ENV_TYPE GetEnvType()
    {
        return farRightIndex < 0 ? envType : trackSectionsWorking[farRightIndex].envType;
    }

    /// <summary>
    /// Resets the state timer. PRE_BOSS clears everything within 30 of the player and stops the
    /// powers of both the player and the creeper. BOSS spawns turkeys at the top section: one at
    /// offset 2, plus one each at 3, 4 and 5 past 2000, 4000 and 6000. For example, a raceRunDist
    /// of 4500 gives three turkeys.
    /// </summary>
    void SetSpawnState(SPAWN_STATE newSpawnState)
    {
        spawnState = newSpawnState;
        spawnStateTimer = 0;

        if (GameController.DebugLog)
            Debug.Log($"{name} SetSpawnState {newSpawnState}");

        switch (spawnState)
        {
            case SPAWN_STATE.PRE_BOSS: //disable everything quick
                GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion);
                ExplodeObjs(GameController.staticGC.GetCurrentPlayer().transform.position, 30);
                GameController.staticGC.GetCurrentPlayer().StopAllPowers();
                GameController.staticGC.finishLineCreeper.StopAllPowers();
                break;
            case SPAWN_STATE.BOSS: //spawn useful boss stuff here
                
                turkeySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2f, 2, farLeftBuffer);
                if (GameController.staticGC.raceRunDist > 2000)
                    turkeySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 3f, 2, farLeftBuffer);
                if (GameController.staticGC.raceRunDist > 4000)
                    turkeySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 4f, 2, farLeftBuffer);
                if (GameController.staticGC.raceRunDist > 6000)
                    turkeySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 5f, 2, farLeftBuffer);

                break;
        }
    }

    /// <summary>
    /// True during both the one-second pre-boss clear and the boss stretch itself.
    /// </summary>
    public override bool SpawnBossMode()
    {
        return spawnState == SPAWN_STATE.BOSS || spawnState == SPAWN_STATE.PRE_BOSS;
    }

    public override void BlockSpawning(float blockTime)
    {
        spawningBlockedTimer = blockTime;
    }

    /// <summary>
    /// Rerolls the teapot spin direction every time. The teapot-versus-tobacco choice only starts
    /// toggling after 6 solo races.
    /// </summary>
    void RandomizeTeapots()
    {
        spinDirTeapots = Random.Range(0, 2) == 0 ? 1 : -1;
        if (GameController.staticGC.racesRunCountSolo > 6)
            makingTeapots = !makingTeapots;
    }

    /// <summary>
    /// Moves the boss banner to 5 past the start and the distance banner to 1 past the end, then
    /// places a gold rose 4 past the end. For example, 900 puts the banner at 905, the "1000yd"
    /// banner at 1001 and the rose at 1004.
    /// </summary>
    void NewBossDist(int newDist)
    {
        nextBossStartDist = newDist;
        bossEndDist = newDist + 100;

        string bossSaying = "TURKEY BOSS  ";

        bossGroundMessage.textMesh.text = bossSaying + bossSaying + bossSaying;
        // Takes its z from distGroundMessage, so both banners share one depth.
        bossGroundMessage.transform.position = new Vector3(0,nextBossStartDist + 5, distGroundMessage.transform.position.z);

        string distSaying = bossEndDist + "yd  ";
        distGroundMessage.textMesh.text = distSaying + distSaying + distSaying;
        Vector3 newPos = new Vector3(0, bossEndDist + 1, distGroundMessage.transform.position.z);
        distGroundMessage.transform.position = newPos;

        newPos.y += 3;
        SpawnSingleRoseGold(newPos);
        //spawn object down here for us to collect to get info
    }

    /// <summary>
    /// Clears every pattern controller and spawner at the end of a run, hides the glue bottle and
    /// the teapot template, and rerolls the teapot settings. After 25 solo races it sets the car
    /// direction from the race count: 30 gives block 6 and position 1, so cars do not drive north;
    /// 35 gives 7 and 2, so they do.
    /// </summary>
    public void CleanUpObjs()
    {
        //cleanup stuff when the race/run is ending
        tutorialManager.CleanUp();
        barrelPatternController.CleanUp();
        trafficConePatternController.CleanUp();
        carPatternController.CleanUp();
        tobaccoPatternController.CleanUp();
        rosePatternController.CleanUp();
        goldRoseSpawner.CleanUp();
        pendulumSpawner.CleanUp();
        snowTreeSpawner.CleanUp();
        snowBallSpawner.CleanUp();
        frozenLakeSpawner.CleanUp();
        glueSpawner.CleanUp();
        GlueObj glueObj = (GlueObj)glueSpawner.objCopy;
        glueObj.glueBottle.gameObject.SetActive(false);
        GlueObj.CleanUp();
        dogSpawner.CleanUp();
        carSpawner.CleanUp();
        strawSpawner.CleanUp();
        policeSpawner.CleanUp();
        TVAdSpawner.CleanUp();
        turkeySpawner.CleanUp();
        teapotSpawner.CleanUp();
        teapotSpawner.objCopy.gameObject.SetActive(false);
        RandomizeTeapots();
        spotlightSpawner.CleanUp();
        drumSpawner.CleanUp();
        flipperSpawner.CleanUp();
        butterflySpawner.CleanUp();
        bikerSpawner.CleanUp();
        turtleSpawner.CleanUp(); 
        if (GameController.staticGC.racesRunCountSolo > 25)
        {
            int newBlock = GameController.staticGC.racesRunCountSolo / 5;
            int blockPosition = newBlock % 5;
            CarObj.allDrivingNorth = blockPosition % 2 == 0;            
        }
        spawningBlockedTimer = 0;        

        // Each run's first boss returns to 900.
        NewBossDist(900);
    }

    void RandomizeTrackArrangement()
    {
        RandomizeTrackArrangement(trackStyleArranged.Length - 1);
    }

    /// <summary>
    /// Makes one pass of adjacent swaps, each with an even chance, for i from 0 to maxLen-1, so it
    /// touches entries 0 to maxLen. maxLen must not exceed Length-1. One element can travel far in
    /// a single pass: with [0,1,2], maxLen 2 and both swaps taken, the result is [1,2,0].
    /// </summary>
    void RandomizeTrackArrangement(int maxLen)
    {
        if (GameController.DebugLog)
            Debug.Log($"RandomizeTrackArrangement {maxLen}");

        for (int i = 0; i < maxLen; i++)
        {
            int randIndex;
            if (Random.Range(0, 2) == 0)
                randIndex = 1;
            else
                randIndex = 0;

            if (randIndex != 0)
            {
                TRACK_STYLE tmp = trackStyleArranged[i];
                trackStyleArranged[i] = trackStyleArranged[i + 1];
                trackStyleArranged[i + 1] = tmp;
            }
        }
    }

    /// <summary>
    /// The next item drops 50 to 200 beyond newDist.
    /// </summary>
    void GetNewDistForItem(float newDist)
    {
        distLastItem = newDist;
        distForItem = newDist + Random.Range(50f, 200f);
    }

    /// <summary>
    /// The upgrade ratio raises the top of the random gap, and the run-distance ratio, capped at 1,
    /// scales an extra 200. For example, a ratio of 0.5 gives a gap of 120 to 170. At newDist 500,
    /// 500/1000 is 0.5, which adds 200*0.25 = 50, so the next water drop lands between 670 and 720.
    /// </summary>
    void GetNewDistForItemWater(float newDist)
    {
        distLastItemWater = newDist;
        float currentRatio = (float)GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.SPIN_DAMPING] / UpgradeMeter.upgradeMax;
        float waterItemDistMaxCurrent = Mathf.Lerp(waterItemDistMin_upgrade, waterItemDistMax_upgrade, currentRatio);
        distForItemWater = newDist + Random.Range(waterItemDistMin_upgrade, waterItemDistMaxCurrent);
        float raceDistRatio = GameController.staticGC.raceRunDist / waterItemDistMax_all;
        if (raceDistRatio > 1)
            raceDistRatio = 1;
        distForItemWater += waterItemDistExtra_all * (raceDistRatio * currentRatio);
    }

    void GetNewGoldRoseDist(int startDist)
    {
        // The integer Random.Range excludes 250, so the offset is 100 to 249.
        newGoldRoseDist = Random.Range(100, 250) + startDist;
    }

    /// <summary>
    /// Before minPoliceDist, the first police car is set 50 to 149 past that minimum. Later the gap
    /// is 150 to 399 while the run is still short of the best distance, and 100 to 249 once it has
    /// passed it. With a minimum of 1200, GetNewPoliceDist(0) gives 1250 to 1349.
    /// </summary>
    void GetNewPoliceDist(int startDist)
    {
        if (startDist < minPoliceDist)
            newPoliceDist = Random.Range(50, 150) + minPoliceDist;
        else
        {
            if (GameController.staticGC.raceRunDist < GameController.staticGC.raceRunDistBEST)
                newPoliceDist = Random.Range(150, 400) + startDist;
            else
                newPoliceDist = Random.Range(100, 250) + startDist;
        }
    }

    /// <summary>
    /// Pushes the next TV ad 300 to 399 beyond the current distance.
    /// </summary>
    public override void WatchedTVAd()
    {
        newTVAdDist = Random.Range(300, 400) + (int)GameController.staticGC.raceRunDist;
    }

    /// <summary>
    /// Same pattern as the police schedule with shorter gaps: 70 to 129 while behind the best
    /// distance, 50 to 149 otherwise.
    /// </summary>
    void GetNewTVAdDist(int startDist)
    {
        if (startDist < minTVAdDist)
            newTVAdDist = Random.Range(100, 150) + minTVAdDist;
        else
        {
            if (GameController.staticGC.raceRunDist < GameController.staticGC.raceRunDistBEST)
                newTVAdDist = Random.Range(70, 130) + startDist;
            else
                newTVAdDist = Random.Range(50, 150) + startDist;
        }
    }

    /// <summary>
    /// Ends a run. Destroys all live sections, clears spawned objects and bumpers, and resets the
    /// static rank and difficulty values. It then schedules the first gold rose, police car, TV ad
    /// and items, advances the scene variants, and rebuilds the style order.
    /// </summary>
    public override void CleanUp()
    {
        base.CleanUp();

        if (GameController.DebugLog)
            Debug.Log("RACE TRACK SINGLE ==== CLEAN UP");
        
        for (int i = 0; i < trackSectionsWorking.Length; i++)
        {            
            if (trackSectionsWorking[i] != null)
            {
                Destroy(trackSectionsWorking[i].gameObject);
                trackSectionsWorking[i] = null;
            }
        }

        CleanUpObjs();

        RoadBumper.CleanUp(roadBumperCopy, roadBumperCopy.transform.parent.gameObject);

        difficultyIndex = 0;
        difficultyDistanceActive = 0;
        difficultyDistanceStart = 0;
        rankIndex = 0;
        rankTimeActive = 0;
        rankTimeReductionActive = 0;

        // Capped at 60, the race count becomes the gold rose start distance. For example, 10 races
        // put the first gold rose between 110 and 259.
        int gcRaceCount = GameController.staticGC.racesRunCountSolo;

        if (gcRaceCount > 60)
            gcRaceCount = 60;

        GetNewGoldRoseDist(gcRaceCount);

        // Police can appear from 500 when TV ads are removed or the deflation upgrade is above 6; otherwise
        // they are held back until 1200.
        if (RoseShopMenu.removeTVAds)
            minPoliceDist = 500;
        else if (GameController.upgradeAmounts[(int)GameController.UPGRADE_POW.DEFLATION] > 6)
            minPoliceDist = 500;
        else
            minPoliceDist = 1200;

        GetNewPoliceDist(0);
        GetNewTVAdDist(150);

        // These calls record zero as the last drop distance. The next two lines then replace the
        // targets, so the first item drops between 50 and 80 and the first water item between 150
        // and 300.
        GetNewDistForItem(0);
        GetNewDistForItemWater(0);
        distForItem = Random.Range(50f, 80f);
        distForItemWater = Random.Range(150f, 300f);

        // Advancing once per run gives each run a different main street, bridge and barn variant.
        IncMainStType();
        IncBridgeType();
        IncBarnType();

        trackStyleDist = 0;
        trackStyleDistStart = 0;

        // Starts from identity order, so style i sits at position i.
        trackStyleArranged = new TRACK_STYLE[trackStraightCopyObj.Length];
        for (int i = 0; i < trackStyleArranged.Length; i++)
            trackStyleArranged[i] = (TRACK_STYLE)i;
        trackStyleIndex = 0;
        trackStyle = trackStyleArranged[trackStyleIndex];

        gameLoopCount = 0;

        // After 15 races, part of the order is shuffled. LEN limits how far back the shuffle
        // reaches, and randLoops, which is races/10 capped at 7, sets how many passes run. With 7
        // styles, 20 races give LEN 2 and 2 passes over the first three positions, while 60 races
        // give LEN 6 and 6 passes.
        if (GameController.staticGC.racesRunCountSolo > 15)
        {
            int LEN = trackStyleArranged.Length - 1;

            if (GameController.staticGC.racesRunCountSolo < 25)
                LEN -= 4;
            else if (GameController.staticGC.racesRunCountSolo < 35)
                LEN -= 3;
            else if (GameController.staticGC.racesRunCountSolo < 45)
                LEN -= 2;
            else if (GameController.staticGC.racesRunCountSolo < 55)
                LEN -= 1;


            // Resets to identity so each run's shuffle starts from the same order.
            for (int i = 0; i < trackStyleArranged.Length; i++)
                trackStyleArranged[i] = (TRACK_STYLE)i;
            int randLoops = GameController.staticGC.racesRunCountSolo / 10;
            if (randLoops > 7)
                randLoops = 7;
            for (int e = 0; e < randLoops; e++)
                RandomizeTrackArrangement(LEN);            
        }
        // The index is 0, so the run starts with whatever style the shuffle placed first.
        trackStyle = trackStyleArranged[trackStyleIndex];
    }

    void IncMainStType()
    {
        mainStType++;
        if (mainStType >= mainStTypeMax)
        {
            mainStType = 0;
        }
    }

    void IncBridgeType()
    {
        bridgeType++;
        if (bridgeType >= bridgeTypeMax)
        {
            bridgeType = 0;
        }
    }

    void IncBarnType()
    {
        barnType++;
        if (barnType >= barnTypeMax)
        {
            barnType = 0;
        }
    }

    /// <summary>
    /// Acts only at rank 1 or above and only when no cooldown is running. Rank never drops below 1,
    /// but the cooldown and the timer reset even at rank 1. For example, rank 3 drops to 2, the
    /// rose patterns switch to set 2, and the rank cannot drop again for 6 seconds.
    /// </summary>
    public void ReduceRank()
    {
        if (rankIndex >= 1 && rankTimeReductionActive <=0)
        {
            if (GameController.DebugLog)
                Debug.Log($"ReduceRank");

            if (rankIndex > 1)
            {
                rankIndex--;
                rosePatternController.SetupPatternHolder(rankIndex);
            }
            rankTimeReductionActive = rankTimeReduction;
            rankTimeActive = 0;
        }
    }

    /// <summary>
    /// Sets every active rose that has a RoseCollect to fly to the player.
    /// </summary>
    public override void CollectAllRoses(HorsePlayer attractPlayer)
    {
        SpawnObjBase[] roseObjs = rosePatternController.objSpawner.objsWorking;
        for (int i = 0; i < roseObjs.Length; i++)
            if (roseObjs[i] != null && roseObjs[i].gameObject.activeSelf)
            {
                RoseCollect rosc = roseObjs[i].GetComponent<RoseCollect>();
                if (rosc != null)
                    rosc.SetAttract(attractPlayer.gameObject);
            }
    }
    /// <summary>
    /// The toggle starts false, so the first qualifying rose is skipped and every second one after
    /// it is attracted.
    /// </summary>
    public override void CollectHalfRoses(HorsePlayer attractPlayer)
    {
        bool attract = false;
        SpawnObjBase[] roseObjs = rosePatternController.objSpawner.objsWorking;
        for (int i = 0; i < roseObjs.Length; i++)
            if (roseObjs[i] != null && roseObjs[i].gameObject.activeSelf)
            {
                RoseCollect rosc = roseObjs[i].GetComponent<RoseCollect>();
                if (rosc != null)
                {
                    if (attract)
                        rosc.SetAttract(attractPlayer.gameObject);
                    attract = !attract;
                }
            }
    }

    /// <summary>
    /// Once raceRunDist has moved more than 120 since the last change, moves to the next style and
    /// raises the difficulty. For example, with a start of 0 the style changes at 120.x. Wrapping
    /// past the last style counts a loop, reshuffles the whole order, advances the variants and
    /// rerolls the teapots.
    /// </summary>
    void UpdateTrackStyle()
    {
        trackStyleDist = GameController.staticGC.raceRunDist - trackStyleDistStart;
        if (trackStyleDist > trackStyleDistChange)
        {
            trackStyleIndex++;
            if (trackStyleIndex >= trackStyleArranged.Length)
            {
                gameLoopCount++;

                if (GameController.DebugLog)
                    Debug.Log("GAME LOOP OCCURRED " + gameLoopCount);

                trackStyleIndex = 0;
                // After a wrap the shuffle covers the full array, unlike the limited LEN used in
                // CleanUp.
                RandomizeTrackArrangement();
                IncMainStType();
                IncBarnType();
                IncBridgeType();
                RandomizeTeapots();
            }

            trackStyle = trackStyleArranged[trackStyleIndex];
            
            if (GameController.DebugLog)
                Debug.Log($"UpdateTrackStyle new style {trackStyle}");
            
            trackStyleDist = 0;
            trackStyleDistStart = GameController.staticGC.raceRunDist;

            IncreaseDifficulty();
        }
    }

    /// <summary>
    /// Lowers the rank when the creeper reports that the player is losing rank and the creeper is
    /// not frozen. Otherwise the rank rises on a timer. The difficulty rises separately, by
    /// distance since the last increase.
    /// </summary>
    void UpdateRankAndDifficulty()
    {
        if (!GameController.staticGC.finishLineCreeper.PlayerKeepsRank()&&!GameController.staticGC.finishLineCreeper.IsFrozen())        
            ReduceRank();

        if (rankTimeReductionActive > 0)
            rankTimeReductionActive -= Time.deltaTime;
        else
        {
            rankTimeActive += Time.deltaTime;

            // The bounds check stops growth at rankTimes.Length, so rank tops out at 4.
            if (rankIndex < rankTimes.Length && rankTimeActive > rankTimes[rankIndex])
            {
                rankTimeActive = 0;
                rankIndex++;
                rosePatternController.SetupPatternHolder(rankIndex);
            }
        }

        difficultyDistanceActive = GameController.staticGC.raceRunDist - difficultyDistanceStart;

        // Only indices 0 to 5 have a distance, so this path stops once the index reaches 6.
        if (difficultyIndex < difficultyDistance.Length && difficultyDistanceActive > difficultyDistance[difficultyIndex])
        {
            IncreaseDifficulty();
        }
    }

    /// <summary>
    /// Restarts the difficulty distance from the current point and suppresses obstacles on the next
    /// eligible section. The four obstacle controllers switch pattern sets to the new index. The
    /// rose controller is driven by rank instead.
    /// </summary>
    void IncreaseDifficulty()
    {
        sectionDistMiniCheck = 0;
        sectionDistMiniIndex = 0;

        difficultyJustChanged = true;
        difficultyDistanceActive = 0;
        difficultyDistanceStart = GameController.staticGC.raceRunDist;
        difficultyIndex++;

        if (GameController.DebugLog)
            Debug.Log($"=== IncreaseDifficulty, difficulty index, start dist {difficultyDistanceStart} new index {difficultyIndex}");

        barrelPatternController.SetupPatternHolder(difficultyIndex);
        trafficConePatternController.SetupPatternHolder(difficultyIndex);
        carPatternController.SetupPatternHolder(difficultyIndex);
        tobaccoPatternController.SetupPatternHolder(difficultyIndex);
    }

    /// <summary>
    /// RemoveOldObjs returns the slot to reuse, and the new rose is made in that slot.
    /// </summary>
    public override void SpawnSingleRose(Vector3 newPos)
    {
        int emptySlot = rosePatternController.objSpawner.RemoveOldObjs(farLeftBuffer);
        rosePatternController.objSpawner.MakeObj(newPos, emptySlot);
    }

    public override void SpawnSingleRoseGold(Vector3 newPos)
    {
        int emptySlot = goldRoseSpawner.RemoveOldObjs(farLeftBuffer);
        goldRoseSpawner.MakeObj(newPos, emptySlot);
    }

    /// <summary>
    /// The parameter hides the field of the same name. Patterns are placed relative to the section
    /// given.
    /// </summary>
    void MakeBarrels(int farRightIndex)
    {
        SpawnObjBase so = barrelPatternController.MakeObjsFromGroup(trackSectionsWorking[farRightIndex], farLeftBuffer);
    }

    void MakeCars(int farRightIndex)
    {
        SpawnObjBase so = carPatternController.MakeObjsFromGroup(trackSectionsWorking[farRightIndex], farLeftBuffer);
    }

    void MakeTobacco(int farRightIndex)
    {
        SpawnObjBase so = tobaccoPatternController.MakeObjsFromGroup(trackSectionsWorking[farRightIndex], farLeftBuffer);
    }

    /// <summary>
    /// The BikerObj statics are assigned before the spawn call, so they are already set when the
    /// biker is made.
    /// </summary>
    void MakeBiker(int farRightIndex,int moveGroupIndex,float randomAngleRange)
    {
        BikerObj.moveOffsetIndex = moveGroupIndex;
        BikerObj.randomAngleRange = randomAngleRange;
        BikerObj so = (BikerObj)bikerSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);
    }

    /// <summary>
    /// Makes makeCount teapots, each at the top section's position. Each teapot gets its index
    /// within the group, the group size, the spacing and the spin, and records the shared start
    /// position.
    /// </summary>
    void MakeTeapots(int farRightIndex,int makeCount,float makeDist, int spinDir)
    {
        for (int i = 0; i < makeCount; i++)
        {
            int existingIndex = teapotSpawner.RemoveOldObjs(farLeftBuffer);
            Vector3 newPos = trackSectionsWorking[farRightIndex].transform.position;
            TeapotObj teapotObj =(TeapotObj) teapotSpawner.MakeObj(newPos, existingIndex);
            if (teapotObj != null)
            {
                teapotObj.rotationStartPos = newPos;
                teapotObj.SetGroupInfo(i, makeCount, makeDist, spinDir);
            }
        }        
    }

    void MakeFlippers(int farRightIndex)
    {
        // Values 0 to 2, a 3 in 5 chance, give one centred flipper. Values 3 and 4 give a pair at
        // x-5 and x+5.
        int randFlipNum = Random.Range(0, 5);
        if (randFlipNum < 3)
        {
            Vector3 newPos = trackSectionsWorking[farRightIndex].transform.position;
            FlipperObj fo = (FlipperObj) flipperSpawner.MakeObjWrapper(newPos, farLeftBuffer);

        }
        else if (randFlipNum >= 3)
        {
            float varX = 5;
            Vector3 newPos = trackSectionsWorking[farRightIndex].transform.position;
            newPos.x -= varX;
            FlipperObj fo = (FlipperObj)flipperSpawner.MakeObjWrapper(newPos, farLeftBuffer);

            newPos = trackSectionsWorking[farRightIndex].transform.position;
            newPos.x += varX;
            fo = (FlipperObj)flipperSpawner.MakeObjWrapper(newPos, farLeftBuffer);
        }

        // Each flipper set is joined by one barrel on BARN and by one traffic cone on other
        // styles.
        if (trackStyle == TRACK_STYLE.BARN)
            barrelPatternController.objSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);
        else
            trafficConePatternController.objSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);
    }

    /// <summary>
    /// When the item distance is reached, schedules the next drop and creates one power item 15
    /// above the player, within 3 of the track's centre x and at z -1.
    /// </summary>
    void UpdateDistForItem()
    {
        if (GameController.staticGC.raceRunDist >= distForItem)
        {
            GetNewDistForItem(GameController.staticGC.raceRunDist);

            // Gives 1 to 4. When the player is losing rank it gives 2 to 4, which leaves out the
            // rose bounce of case 1.
            int objIndex = Random.Range(1,5);
            if (!GameController.staticGC.finishLineCreeper.PlayerKeepsRank())
                objIndex = Random.Range(2, 5);

            float varX = 3;
            Vector3 newPos = new Vector3(trackSections[0].transform.position.x + Random.Range(-varX, varX), GameController.staticGC.GetCurrentPlayer().transform.position.y + 15, -1);
            switch (objIndex)
            {                
                case 2:
                    PowerItemBase carrot = Instantiate(GameController.staticGC.carrotsCopy, newPos, Quaternion.identity);
                    carrot.gameObject.SetActive(true);
                    carrot.transform.parent = transform;
                    break;
                case 3:
                    PowerItemBase oats = Instantiate(GameController.staticGC.oatsCopy, newPos, Quaternion.identity);
                    oats.gameObject.SetActive(true);
                    oats.transform.parent = transform;
                    break;
                case 5:
                    PowerItemBase water = Instantiate(GameController.staticGC.waterCopy, newPos, Quaternion.identity);
                    water.gameObject.SetActive(true);
                    water.transform.parent = transform;
                    break;
                case 1:
                    PowerItemBase roseBounce = Instantiate(GameController.staticGC.roseBounceCopy, newPos, Quaternion.identity);
                    roseBounce.gameObject.SetActive(true);
                    roseBounce.transform.parent = transform;
                    break;
                case 4:
                    PowerItemBase boxingGlove = Instantiate(GameController.staticGC.boxingGloveItemCopy, newPos, Quaternion.identity);
                    boxingGlove.gameObject.SetActive(true);
                    boxingGlove.transform.parent = transform;
                    break;
            }
        }
    }

    /// <summary>
    /// Water alone, dropped 20 above the player on its own schedule.
    /// </summary>
    void UpdateDistForItemWater()
    {
        if (GameController.staticGC.raceRunDist >= distForItemWater)
        {
            GetNewDistForItemWater(GameController.staticGC.raceRunDist);

            int objIndex = 5;

            float varX = 3;
            Vector3 newPos = new Vector3(trackSections[0].transform.position.x + Random.Range(-varX, varX), GameController.staticGC.GetCurrentPlayer().transform.position.y + 20, -1);

            PowerItemBase w = Instantiate(GameController.staticGC.waterCopy, newPos, Quaternion.identity);
            w.gameObject.SetActive(true);
            w.transform.parent = transform;
        }
    }

    /// <summary>
    /// Called only as sections are added. At the scheduled distance it always makes one car at 4.
    /// Past 2000 it adds a one-in-three car at 4.5 and a sure car at 5, from 3000 a car at 7, and
    /// from 4000 a one-in-three car at 8. At 3500 that gives 3 or 4 cars.
    /// </summary>
    void UpdatePolice(int farRightIndex)
    {
        if (GameController.staticGC.raceRunDist >= newPoliceDist)
        {
            policeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 4f, 2, farLeftBuffer);
            if (GameController.staticGC.raceRunDist > maxPoliceDist && Random.Range(0, 3) < 1)
            {
                policeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 4.5f, 2, farLeftBuffer);
            }
            if (GameController.staticGC.raceRunDist >= 2000)
            {
                policeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 5f, 2, farLeftBuffer);
            }
            if (GameController.staticGC.raceRunDist >= 3000)
            {
                policeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 7f, 2, farLeftBuffer);
            }
            if (GameController.staticGC.raceRunDist >= 4000 && Random.Range(0, 3) < 1)
            {
                policeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 8f, 2, farLeftBuffer);
            }

            GetNewPoliceDist((int)GameController.staticGC.raceRunDist);
        }
    }

    void UpdateTVAdObjs(int farRightIndex)
    {
        // Skipped entirely when TV ads have been removed. In that case the schedule is also left
        // as it is.
        if (!RoseShopMenu.removeTVAds&&GameController.staticGC.raceRunDist >= newTVAdDist)
        {
            TVAdSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 4f, 2, farLeftBuffer);
            if (GameController.staticGC.raceRunDist > maxTVAdDist && Random.Range(0, 2) < 1)
            {
                TVAdSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 5f, 2, farLeftBuffer);
            }
            if (GameController.staticGC.raceRunDist > 1.5f * maxTVAdDist && Random.Range(0, 3) < 1)
            {
                TVAdSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 6f, 2, farLeftBuffer);
            }
            
            GetNewTVAdDist((int)GameController.staticGC.raceRunDist);
        }
    }

    void UpdateTurkey(int farRightIndex)
    {
    }

    /// <summary>
    /// REGULAR switches to PRE_BOSS at the boss start. PRE_BOSS waits one second and then switches
    /// to BOSS. BOSS ends at the boss end distance with a clearing explosion, and the next boss is
    /// set to bossCount*1000-100. Starting from 900 to 1000, the later stretches are 1900 to 2000,
    /// then 2900 to 3000.
    /// </summary>
    void UpdateSpawnState()
    {
        float oldTime = spawnStateTimer;
        spawnStateTimer += Time.deltaTime;

        switch (spawnState)
        {
            case SPAWN_STATE.REGULAR:
                if (GameController.staticGC.raceRunDist >= nextBossStartDist)
                {
                    SetSpawnState(SPAWN_STATE.PRE_BOSS);
                }
                break;
            case SPAWN_STATE.PRE_BOSS:
                if (spawnStateTimer > 1) //1 seconds to settle all explosions
                {
                    SetSpawnState(SPAWN_STATE.BOSS);
                }
                break;
            case SPAWN_STATE.BOSS:
                if (GameController.staticGC.raceRunDist >= bossEndDist)
                {
                    GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion);
                    ExplodeObjs(GameController.staticGC.GetCurrentPlayer().transform.position, 30);
                    bossCount++;
                    NewBossDist(bossCount * 1000 - 100);
                    SetSpawnState(SPAWN_STATE.REGULAR);

                }
                break;
        }
    }

    /// <summary>
    /// In SNOW_STREET style, every half second, spawns two small snowflakes 10 to 12 above the
    /// player and up to 4 to either side, each with a random scale from 0.5 to 1.5. The direction
    /// is set on the shared helper before each Spawn.
    /// </summary>
    void UpdateEnvFx()
    {
        fxTimer += Time.deltaTime;
        if (fxTimer > fxTimeMax)
        {
            fxTimer = 0;
            switch (trackStyle)
            {
                case TRACK_STYLE.SNOW_STREET:
                    for (int i = 0; i < 2; i++)
                    {
                        Vector3 dirVec = new Vector3(0.2f, -1, 0);
                        Vector3 startPos = new Vector3(Random.Range(-4f, 4f), Random.Range(10f, 12f), 0) + GameController.staticGC.GetCurrentPlayer().transform.position;
                        FxSpawnHelp.staticThis.startDir = dirVec;
                        FxSpawnObj fx = FxContainer.staticThis.snowflakeSmallChunkList.Spawn(startPos);
                        if (fx != null)
                        {
                            float randScale = Random.Range(0.5f, 1.5f);
                            fx.transform.localScale = new Vector3(randScale, randScale, 1);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Outside a running race only the section upkeep, spawn state and effects run. During a race,
    /// rank, difficulty and style update first, and items drop only in REGULAR state.
    /// </summary>
    public override void Update()
    {
        if (GameController.staticGC.RaceRunning())
        {
            UpdateRankAndDifficulty();

            UpdateTrackStyle();

            if (spawnState == SPAWN_STATE.REGULAR)
            {
                UpdateDistForItem();
                UpdateDistForItemWater();
            }
        }

        // maxY starts at 0, so a section at y 0 or lower never becomes the top section.
        float maxY = 0;
        farRightIndex = -1;
        // Only sections below camera y minus farLeftBuffer count as low. Each one found is
        // destroyed, and its slot is kept as the slot to refill.
        float minY = GameController.staticGC.camera2D.transform.position.y - farLeftBuffer;
        farLeftIndex = -1;        
        // Empty slots also set farLeftIndex. The last freed slot in array order is the one
        // refilled.
        for (int i = 0; i < trackSectionsWorking.Length; i++)
        {
            if (trackSectionsWorking[i] != null)
            {
                if (trackSectionsWorking[i].transform.position.y > maxY)
                {
                    farRightIndex = i;
                    maxY = trackSectionsWorking[i].transform.position.y;
                }
                if (trackSectionsWorking[i].transform.position.y < minY)
                {
                    farLeftIndex = i;
                    minY = trackSectionsWorking[i].transform.position.y;

                    //so that previous track styles can cleanup whatever they need and not hog resources
                    if (trackSectionsWorking[farLeftIndex] != null)
                    {
                        Destroy(trackSectionsWorking[farLeftIndex].gameObject);                        
                        trackSectionsWorking[farLeftIndex] = null;
                    }
                }
            }
            else
                farLeftIndex = i;
        }

        spawningBlockedTimer -= Time.deltaTime;
        
        UpdateSpawnState();

        UpdateEnvFx();

        
        // A section is added only when the top section is within farRightBuffer of the camera and
        // both a free slot and a top section exist. For example, with the camera at y 100 and the
        // top at 112, 115 > 112, so a new section goes at 117.9.
        if (GameController.staticGC.camera2D.transform.position.y + farRightBuffer > maxY && farLeftIndex != -1 && farRightIndex != -1)
        {            
            Vector3 newPos = new Vector3(trackSectionsWorking[farRightIndex].transform.position.x, trackSectionsWorking[farRightIndex].transform.position.y, trackSectionsWorking[farRightIndex].transform.position.z);
            newPos.y += sectionAddY;
            trackSectionsWorking[farLeftIndex] = Instantiate(trackStraightCopyObj[(int)trackStyle], newPos, Quaternion.identity);
            trackSectionsWorking[farLeftIndex].gameObject.SetActive(true);
            trackSectionsWorking[farLeftIndex].transform.parent = transform;
            trackSectionsWorking[farLeftIndex].transform.eulerAngles = new Vector3(0, 0, 90);

            // Roses and obstacles run only in REGULAR state.
            if (spawnState == SPAWN_STATE.REGULAR) //pause obstacles when boss mode time happening
            {
                segmentCountMakeRoses++;
                if (segmentCountMakeRoses > segmentCountMakeRosesMax)
                {
                    //when game is sped up this hits way more often, add max count, only make roses from pattern object, keep gold from objspawner
                    segmentCountMakeRoses = 0;
                    // When a rose group is made and the gold rose distance has been reached, a
                    // gold rose goes 1.5 above the group's returned object and the next gold rose
                    // is scheduled.
                    SpawnObjBase roseMade = rosePatternController.MakeObjsFromGroup(trackSectionsWorking[farRightIndex], farLeftBuffer);
                    if (roseMade != null && GameController.staticGC.raceRunDist >= newGoldRoseDist)
                    {
                        GetNewGoldRoseDist((int)GameController.staticGC.raceRunDist);
                        int emptySlot = goldRoseSpawner.RemoveOldObjs(farLeftBuffer);
                        newPos = roseMade.transform.position;
                        newPos.y += 1.5f;
                        goldRoseSpawner.MakeObj(newPos, emptySlot);
                    }
                }
                else if (!GameController.staticGC.GetCurrentPlayer().BoostIsActive() && rankIndex >= 1)
                {
                    if (!difficultyJustChanged)
                    {
                        segmentCountBarrel++;
                        segmentTotalCount++;
                        
                        // A 3 in 50 chance of a butterfly on any style other than snow.
                        if (Random.Range(0, 50) < 3 && trackStyle!=TRACK_STYLE.SNOW_STREET)
                            butterflySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);

                        // The police and TV ad schedules are checked only here, so they fire on
                        // the first obstacle section at or past their distance.
                        UpdatePolice(farRightIndex);
                        UpdateTVAdObjs(farRightIndex);

                        if (trackStyle == TRACK_STYLE.PARK)
                        {
                            turtleSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 0, 3, farLeftBuffer);

                            BikerObj.RandomizeDir();

                            // The biker angle spread is the difficulty capped at 8, times 3, up to
                            // 24. At difficulty 5 the spread is 15 with bikers in groups 0 and 1.
                            // Above 7 a group 2 biker is added, and above 10 another group 0
                            // biker.
                            int builtUpDiff = difficultyIndex;
                            if (builtUpDiff > 8)
                                builtUpDiff = 8;
                            float BIKE_RAND = builtUpDiff * 3f;

                            MakeBiker(farRightIndex, 0, BIKE_RAND);

                            if (difficultyIndex > 4)
                                MakeBiker(farRightIndex, 1, BIKE_RAND);
                            if (difficultyIndex > 7)
                            {
                                if (difficultyIndex > 10)
                                    MakeBiker(farRightIndex, 0, BIKE_RAND);
                                MakeBiker(farRightIndex, 2, BIKE_RAND);
                            }
                            if (trackStyle != TRACK_STYLE.SNOW_STREET)
                            {
                                butterflySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 0, 3, farLeftBuffer);
                                if (Random.Range(0, 3) == 0)
                                    butterflySpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);
                            }

                        }
                        else if (trackStyle == TRACK_STYLE.TOBACCO)
                        {
                            // Adds 5.9 per section. The check first passes 25 on the fifth section
                            // (29.5), and it is not reset there, so sections 5, 6 and 7 raise the
                            // index to 1, 2 and 3.
                            sectionDistMiniCheck += sectionAddY;

                            if (sectionDistMiniCheck >= sectionDistMiniChange && sectionDistMiniIndex < 3)
                            {
                                sectionDistMiniIndex++;
                            }

                            if (makingTeapots)
                            {
                                // The exclusive integer range gives 3 up to min(difficulty+8,16)-1
                                // teapots. At difficulty 2 that is 3 to 9. Above difficulty 8 a
                                // second, counter-spinning ring of 2 to 5 is added at a smaller
                                // spacing. Otherwise a straw is made.
                                int builtUpDiff = difficultyIndex + 8;
                                int varMax = 16;                                
                                if (builtUpDiff > varMax)
                                    builtUpDiff = varMax;

                                MakeTeapots(farRightIndex, Random.Range(3, builtUpDiff), Random.Range(3.0f, 4.3f),spinDirTeapots);
                                if (difficultyIndex > 8)
                                    MakeTeapots(farRightIndex, Random.Range(2, 6), Random.Range(1.0f, 2.0f),-spinDirTeapots);
                                else
                                    strawSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 0, 2, farLeftBuffer);
                            }
                            else
                            {
                                MakeTobacco(farRightIndex);
                                strawSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);
                            }
                        }
                        else if (trackStyle == TRACK_STYLE.BRIDGE)
                        {
                            // A bridgeType of 5 makes flippers. Any other value makes a car
                            // pattern.
                            switch (bridgeType)
                            {
                                case 5:
                                    MakeFlippers(farRightIndex);
                                    break;
                                default:
                                    MakeCars(farRightIndex);
                                    break;
                            }
                        }
                        else if (trackStyle == TRACK_STYLE.DERBY)
                        {
                            MakeBarrels(farRightIndex);

                            // Spotlights are added from difficulty 4, and a second one from
                            // difficulty 10.
                            if (difficultyIndex >= 4)
                                spotlightSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2, 3, farLeftBuffer);
                            if (difficultyIndex >= 10)
                                spotlightSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 3.5f, 3, farLeftBuffer);
                        }
                        else if (trackStyle == TRACK_STYLE.MAIN_STREET)
                        {
                            // mainStType 1 makes a pendulum, 3 makes a spotlight, and any other
                            // value makes a drum. Cones always accompany the pendulum and
                            // spotlight variants, but join the drum variant only from difficulty
                            // 3.
                            bool makeCones = false;
                            switch (mainStType)
                            {
                                case 1:
                                    pendulumSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.8f, 0, farLeftBuffer);
                                    break;
                                case 3:
                                    spotlightSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 1, 3, farLeftBuffer);
                                    break;
                                default:
                                    drumSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 1, 3, farLeftBuffer);
                                    makeCones = true;
                                    break;
                            }

                            if (!makeCones || difficultyIndex >= 3)
                                trafficConePatternController.MakeObjsFromGroup(trackSectionsWorking[farRightIndex], farLeftBuffer);

                            if (difficultyIndex >= 4)
                                pendulumSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 5.5f, 1, farLeftBuffer);
                        }
                        else if (trackStyle == TRACK_STYLE.SNOW_STREET)
                        {
                            bool makeCones = false;
                            {
                                // Throws 3 to 6 snowballs from 3 below the main camera, spaced 1.6
                                // apart around the centre. With 5, i-2 gives offsets of -3.2,
                                // -1.6, 0, 1.6 and 3.2. Each is thrown mostly along +y with a
                                // slight random x.
                                int icicleAmount = Random.Range(3, 7);
                                for (int i = 0; i < icicleAmount; i++)
                                {
                                    Vector3 varPos = new Vector3(0, -3, 0);
                                    Vector2 throwVec = new Vector2(Random.Range(-0.1f, 0.1f), 1);
                                    SpawnObjBase sp = snowBallSpawner.MakeObjWrapper(Camera.main.transform.position + varPos + new Vector3(1.6f * (i - (icicleAmount / 2)), 0, 0), farLeftBuffer);
                                    if (sp != null)
                                    {
                                        SnowBall snowBall = sp.gameObject.GetComponent<SnowBall>();
                                        snowBall.SetThrowVec(throwVec);
                                    }
                                }
                            }

                            GameController.staticGC.PlayAudioClip(GameController.staticGC.audioSnowThrow);

                            // SNOW_STREET reuses the main street variant counter, with a snow
                            // tree, spotlight or frozen lake in place of pendulum, spotlight or
                            // drum.
                            switch (mainStType)
                            {
                                case 1:
                                    snowTreeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.8f, 3, farLeftBuffer);
                                    break;
                                case 3:
                                    spotlightSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 1, 3, farLeftBuffer);
                                    break;
                                default:
                                    frozenLakeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.8f, 3, farLeftBuffer);
                                    makeCones = true;
                                    break;
                            }

                            if (!makeCones || difficultyIndex >= 3)
                                trafficConePatternController.MakeObjsFromGroup(trackSectionsWorking[farRightIndex], farLeftBuffer);

                            if (difficultyIndex >= 4)
                                snowTreeSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 5.5f, 3, farLeftBuffer);
                        }
                        else if (trackStyle == TRACK_STYLE.BARN)
                        {
                            // BARN reads bridgeType. Values 2 and 4 make flippers. Other values
                            // make barrels and glue, plus dogs from difficulty 4 and a second dog
                            // from 7.
                            switch (bridgeType)
                            {
                                case 2:
                                case 4:
                                    MakeFlippers(farRightIndex);
                                    break;
                                default:
                                    MakeBarrels(farRightIndex);
                                    glueSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 3, 4, farLeftBuffer);
                                    if (difficultyIndex >= 4)
                                        dogSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 2.5f, 3, farLeftBuffer);
                                    if (difficultyIndex >= 7)
                                        dogSpawner.MakeObjWrapper(trackSectionsWorking[farRightIndex].transform.position, 3, 3, farLeftBuffer);
                                    break;
                            }
                        }
                    }
                    // Cleared after every obstacle-eligible section whether or not it spawned
                    // anything, so a difficulty change suppresses exactly one section's obstacles.
                    difficultyJustChanged = false;
                }
            }
        }
    }

    /// <summary>
    /// The enum values index trackStraightCopyObj and give trackStyleArranged its starting identity
    /// order.
    /// </summary>
    public enum TRACK_STYLE { DERBY, MAIN_STREET, TOBACCO, BARN, PARK, BRIDGE, SNOW_STREET }
    /// <summary>
    /// The initial value of trackStyle until CleanUp picks the first style of a run.
    /// </summary>
    static TRACK_STYLE startingTrackStyle = RaceTrackSingle.TRACK_STYLE.DERBY;
}
