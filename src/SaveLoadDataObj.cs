/*
 * Saves and loads game progress as a text file with one value per line under
 * Application.persistentDataPath. SaveLoadObj.Save writes the version number, then GameSave writes
 * each HorseData followed by GameData. Load reads the version into loadedVersion first, then reads
 * the fields back in the same order; HorseData and GameData check loadedVersion to skip or convert
 * fields that older files lack. Values carry no names, so each Load must read in exactly the order
 * its Save writes. The time helpers at the end return UTC times in whole seconds.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Holds one horse's name and silk indexes, silk colours, rose counts, best distance and race
/// counts. Save writes 15 lines in a fixed order.
/// </summary>
[System.Serializable]
public class HorseData
{
    public int namesIndex; // used for nameobj text
    public int silksIndex;

    /// <summary>
    /// Colours default to white, stored as separate floats so each one is written as its own line.
    /// </summary>
    public float silkBackColorR = 1f;
    public float silkBackColorG = 1f;
    public float silkBackColorB = 1f;
    public float silkFrontColorR = 1f;
    public float silkFrontColorG = 1f;
    public float silkFrontColorB = 1f;

    public int redRoseCount;
    public int goldRoseCount;
    public float bestRaceDist;

    public float bestRaceDist_preStamina; // at 26 stamina added, and shifted distance up, so need to subtract best dist... this is for that

    public int racesRunSolo;
    public int racesRunParty;

    public int breedType; // for racemods breed type

    /// <summary>
    /// Every field is written, bestRaceDist_preStamina included. A file written now always has the
    /// 15th line that Load reads only for versions above pre_stamina_version.
    /// </summary>
    public void Save(StreamWriter swr)
    {
        swr.WriteLine(namesIndex);
        swr.WriteLine(silksIndex);

        swr.WriteLine(redRoseCount);// 3
        swr.WriteLine(goldRoseCount);
        swr.WriteLine(bestRaceDist);// 5
        swr.WriteLine(racesRunSolo);
        swr.WriteLine(racesRunParty); // 7

        swr.WriteLine(silkBackColorR);
        swr.WriteLine(silkBackColorG);
        swr.WriteLine(silkBackColorB);
        swr.WriteLine(silkFrontColorR);
        swr.WriteLine(silkFrontColorG);
        swr.WriteLine(silkFrontColorB);
        swr.WriteLine(breedType); // 14

        swr.WriteLine(bestRaceDist_preStamina);// 15
    }

    public void Load(StreamReader srdr)
    {
        namesIndex = SaveLoadObj.ReadInt(srdr);
        silksIndex = SaveLoadObj.ReadInt(srdr);

        redRoseCount = SaveLoadObj.ReadInt(srdr);// 3
        goldRoseCount = SaveLoadObj.ReadInt(srdr);
        bestRaceDist = SaveLoadObj.ReadFloat(srdr);// 5
        // Files at or below version 26 hold a distance from before stamina was added. For example,
        // a best of 1200 loads as bestRaceDist 0 and bestRaceDist_preStamina 1200.
        // loadedNewVersionChange records that a conversion happened.
        if (SaveLoadObj.loadedVersion <= SaveLoadObj.pre_stamina_version)
        {
            bestRaceDist_preStamina = bestRaceDist;
            bestRaceDist = 0f;
            SaveLoadObj.loadedNewVersionChange = true;
        }
        racesRunSolo = SaveLoadObj.ReadInt(srdr);
        racesRunParty = SaveLoadObj.ReadInt(srdr); // 7

        silkBackColorR = SaveLoadObj.ReadFloat(srdr);
        silkBackColorG = SaveLoadObj.ReadFloat(srdr);
        silkBackColorB = SaveLoadObj.ReadFloat(srdr);
        silkFrontColorR = SaveLoadObj.ReadFloat(srdr);
        silkFrontColorG = SaveLoadObj.ReadFloat(srdr);
        silkFrontColorB = SaveLoadObj.ReadFloat(srdr);
        breedType = SaveLoadObj.ReadInt(srdr);
        if (GameController.debugTest)
        {
            Debug.Log("SaveLoadObj breedType " + breedType);
        }
        // Older files have no such line here, so reading it for them would consume the first line
        // of the next record.
        if (SaveLoadObj.loadedVersion > SaveLoadObj.pre_stamina_version)
        {
            bestRaceDist_preStamina = SaveLoadObj.ReadFloat(srdr);
        }
    } // end Load
}

/// <summary>
/// Holds account-wide totals, upgrade levels, timers, shown-tip flags and unlocked breeds. Save and
/// Load also carry several static flags owned by other menus.
/// </summary>
[System.Serializable]
public class GameData
{
    public int racesRunTotalSolo;
    public int racesRunTotalParty;

    /// <summary>
    /// Five entries, each written as its own line without a count, so this length must match
    /// between Save and Load.
    /// </summary>
    public int[] upgradePowers = new int[5]; // ref GameController.UPGRADE_POW
    public long freeSpinNextTime;
    public int allRedRosesCollected_nospend;
    public int allGoldRosesCollected_nospend;

    /// <summary>
    /// Sized by DeathTipsMenu.tipMax. Newer files store a count before the entries.
    /// </summary>
    public int[] deathTipsShown = new int[DeathTipsMenu.tipMax];

    public int[] powerupUseCount = new int[5];

    public bool showedLikeButton;
    public bool showedRateButton;
    public bool showedPartyButton;
    public int statBoosts;
    public int statFreezes;
    public int statPows;
    public int statBumpers;
    public int statSpinwheelUsed;
    public int statSpinwheelWon;
    public int finishEscaped;
    public float distanceTotal;
    public float distanceTotal_preStamina; // 26, at 26, stamina added, and shifted distance up, so need to subtract when viewed, and record and can add normally
    public int barrelsBroken;
    public float playTimeTotal;
    public int upgradesPurchased;

    public long nextFreeRaceTime;
    /// <summary>
    /// Files older than freeGift_version do not contain this field, so Load leaves it at its value
    /// from before the load.
    /// </summary>
    public long nextFreeGiftTime = 2;
    public int challengeProgress;
    public int challengeType;
    public bool seenTurkeys;
    public int freeRaceCount;

    public int[] breedTypeUnlocked = new int[20]; // id of which breed has been found and unlocked, [0] is always unlocked

    /// <summary>
    /// -1 marks an empty slot, which AddBreedTypeUnlocked fills in order. Slot 0 holds breed 0 from
    /// the start.
    /// </summary>
    public GameData()
    {
        for (int i = 0; i < breedTypeUnlocked.Length; i++)
        {
            breedTypeUnlocked[i] = -1;
        }
        breedTypeUnlocked[0] = 0; // first breed always starts unlocked
    }
    
    /// <summary>
    /// Before writing, copies the tip flags from GameController.staticGC.deathTipsMenu.pageShown,
    /// so that menu must exist when saving. Lengths are written ahead of the tip and breed arrays
    /// so Load can size its reads from the file.
    /// </summary>
    public void Save(StreamWriter swr)
    {
        swr.WriteLine(racesRunTotalSolo);
        swr.WriteLine(racesRunTotalParty); // 2
        for (int i = 0; i < upgradePowers.Length; i++)
        {
            swr.WriteLine(upgradePowers[i]); // 8
        }
        swr.WriteLine(freeSpinNextTime); // 9
        swr.WriteLine(allRedRosesCollected_nospend);// 10 is in ver 26
        swr.WriteLine(allGoldRosesCollected_nospend); // 11

        swr.WriteLine(deathTipsShown.Length);
        for (int i = 0; i < deathTipsShown.Length; i++)
        {
            // The flags are kept in the menu, so this array is refreshed here rather than trusted
            // as it stands.
            deathTipsShown[i] = GameController.staticGC.deathTipsMenu.pageShown[i] ? 1 : 0;
            swr.WriteLine(deathTipsShown[i]);
        }
        for (int i = 0; i < powerupUseCount.Length; i++)
        {
            swr.WriteLine(powerupUseCount[i]);
        }

        swr.WriteLine(showedLikeButton);
        swr.WriteLine(showedRateButton);
        swr.WriteLine(showedPartyButton);

        swr.WriteLine(statBoosts);
        swr.WriteLine(statFreezes);
        swr.WriteLine(statPows);
        swr.WriteLine(statBumpers);
        swr.WriteLine(statSpinwheelUsed);
        swr.WriteLine(statSpinwheelWon);

        swr.WriteLine(finishEscaped);
        swr.WriteLine(distanceTotal);
        swr.WriteLine(barrelsBroken);
        swr.WriteLine(playTimeTotal);
        swr.WriteLine(upgradesPurchased);

        swr.WriteLine(nextFreeRaceTime);
        swr.WriteLine(freeRaceCount);

        swr.WriteLine(breedTypeUnlocked.Length);
        for (int i = 0; i < breedTypeUnlocked.Length; i++)
        {
            swr.WriteLine(breedTypeUnlocked[i]);
        }
        // Written after the breed list; Load reads it at the same point.
        swr.WriteLine(distanceTotal_preStamina);

        // Static purchase and message flags are saved here so they persist with the rest of the
        // progress.
        swr.WriteLine(UnlockAllTracksMenu.purchasedUnlockAll);
        swr.WriteLine(RoseShopMenu.removeTVAds);
        swr.WriteLine(nextFreeGiftTime);

        swr.WriteLine(challengeProgress);
        swr.WriteLine(challengeType);
        swr.WriteLine(seenTurkeys);

        swr.WriteLine(SingleNextPlayMenu.upgradesMessageDone);
        swr.WriteLine(SingleNextPlayMenu.spinWheelMessageDone);
    } // end of save

    /// <summary>
    /// Fills this object from the reader in Save's order. Fields added in later versions are read
    /// only when loadedVersion reaches their threshold. Missing fields and static flags keep the
    /// values they had before the call.
    /// </summary>
    public void Load(StreamReader srdr)
    {
        racesRunTotalSolo = SaveLoadObj.ReadInt(srdr);
        racesRunTotalParty = SaveLoadObj.ReadInt(srdr); // 2
        for (int i = 0; i < upgradePowers.Length; i++)
        {
            upgradePowers[i] = SaveLoadObj.ReadInt(srdr); // 8
        }
        freeSpinNextTime = SaveLoadObj.ReadLong(srdr); // 9
        allRedRosesCollected_nospend = SaveLoadObj.ReadInt(srdr); // 10
        allGoldRosesCollected_nospend = SaveLoadObj.ReadInt(srdr); // 11

        // Files up to version 26 store exactly six tip flags with no count in front. Each flag is
        // also pushed into the menu's pageShown.
        if (SaveLoadObj.loadedVersion <= SaveLoadObj.pre_stamina_version)
        {
            for (int i = 0; i < 6; i++)
            {
                deathTipsShown[i] = SaveLoadObj.ReadInt(srdr);
                GameController.staticGC.deathTipsMenu.pageShown[i] = deathTipsShown[i] == 1;
            }
        }
        else
        {
            // Newer files give the count first and then that many flags, 1 meaning shown.
            int count = SaveLoadObj.ReadInt(srdr);
            for (int i = 0; i < count; i++)
            {
                deathTipsShown[i] = SaveLoadObj.ReadInt(srdr);
                GameController.staticGC.deathTipsMenu.pageShown[i] = deathTipsShown[i] == 1;
            }
        }
        for (int i = 0; i < powerupUseCount.Length; i++)
        {
            powerupUseCount[i] = SaveLoadObj.ReadInt(srdr);
        }
        showedLikeButton = SaveLoadObj.ReadBool(srdr);
        showedRateButton = SaveLoadObj.ReadBool(srdr);
        showedPartyButton = SaveLoadObj.ReadBool(srdr);
        statBoosts = SaveLoadObj.ReadInt(srdr);
        statFreezes = SaveLoadObj.ReadInt(srdr);
        statPows = SaveLoadObj.ReadInt(srdr);
        statBumpers = SaveLoadObj.ReadInt(srdr);
        statSpinwheelUsed = SaveLoadObj.ReadInt(srdr);
        statSpinwheelWon = SaveLoadObj.ReadInt(srdr);
        finishEscaped = SaveLoadObj.ReadInt(srdr);
        distanceTotal = SaveLoadObj.ReadFloat(srdr);
        barrelsBroken = SaveLoadObj.ReadInt(srdr);
        playTimeTotal = SaveLoadObj.ReadFloat(srdr);
        upgradesPurchased = SaveLoadObj.ReadInt(srdr);

        nextFreeRaceTime = SaveLoadObj.ReadLong(srdr);

        freeRaceCount = SaveLoadObj.ReadInt(srdr);

        // Replaces the 20-slot default with the length saved in the file, then forces slot 0 back
        // to breed 0.
        int tempLen = SaveLoadObj.ReadInt(srdr);
        breedTypeUnlocked = new int[tempLen];
        for (int i = 0; i < breedTypeUnlocked.Length; i++) // 15
        {
            breedTypeUnlocked[i] = SaveLoadObj.ReadInt(srdr);
        }
        breedTypeUnlocked[0] = 0; // first breed always starts unlocked

        // Same conversion as HorseData.Load: the old total moves to distanceTotal_preStamina and
        // the live total restarts at 0.
        if (SaveLoadObj.loadedVersion <= SaveLoadObj.pre_stamina_version) // 26, at 26, stamina added, and shifted distance up, so need to subtract when viewed, and record and can add normally
        {
            distanceTotal_preStamina = distanceTotal;
            distanceTotal = 0;
        }
        else
        {
            distanceTotal_preStamina = SaveLoadObj.ReadFloat(srdr);
        }

        // Files from version 28 on carry the unlock-all and ad-removal flags.
        if (SaveLoadObj.loadedVersion >= 28f)
        {
            UnlockAllTracksMenu.purchasedUnlockAll = SaveLoadObj.ReadBool(srdr);
            RoseShopMenu.removeTVAds = SaveLoadObj.ReadBool(srdr);
        }

        // Version 30 added the gift time, challenge progress and type, and the seenTurkeys flag.
        if (SaveLoadObj.loadedVersion >= SaveLoadObj.freeGift_version) // adding at ver 30
        {
            nextFreeGiftTime = SaveLoadObj.ReadLong(srdr);
            challengeProgress = SaveLoadObj.ReadInt(srdr);
            challengeType = SaveLoadObj.ReadInt(srdr);
            seenTurkeys = SaveLoadObj.ReadBool(srdr);
        }
        // Version 31 added the two message-done flags.
        if (SaveLoadObj.loadedVersion >= SaveLoadObj.savePlaySpin_version) // adding at ver 31
        {
            SingleNextPlayMenu.upgradesMessageDone = SaveLoadObj.ReadBool(srdr);
            SingleNextPlayMenu.spinWheelMessageDone = SaveLoadObj.ReadBool(srdr);
        }
    } // end LOAD

    /// <summary>
    /// Scans the whole array and returns true only when newIndex is not yet present and an empty
    /// slot exists. The new index goes into the first empty slot. For example, with [0, 3, -1,
    /// ...], adding 3 returns false, and adding 5 fills slot 2 and returns true. A full array
    /// returns false. newIndex -1 matches the empty slots, so it returns false.
    /// </summary>
    public bool AddBreedTypeUnlocked(int newIndex)
    {
        bool isNew = true;
        int tempOpenIndex = -1;
        for (int i = 0; i < breedTypeUnlocked.Length; i++)
        {
            if (breedTypeUnlocked[i] == newIndex)
            {
                isNew = false;
            }
            else if (breedTypeUnlocked[i] == -1 && tempOpenIndex == -1) // none added yet and is open
            {
                tempOpenIndex = i;
            }
        }

        if (isNew && tempOpenIndex > -1)
        {
            breedTypeUnlocked[tempOpenIndex] = newIndex;
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj.AddBreedTypeUnlocked new added, index " + tempOpenIndex + " breed " + newIndex);
            }
            return true;
        }
        return false;
    } // end AddBreedTypeUnlocked

    public void ResetFreeRaces()
    {
        freeRaceCount = 0;
        nextFreeRaceTime = 0;
    }

    /// <summary>
    /// The unlock-all purchase always allows a free race. Otherwise, with freeRaceMax 4, a count of
    /// 3 gives true and 4 gives false.
    /// </summary>
    public bool HasFreeRaces()
    {
        if (UnlockAllTracksMenu.purchasedUnlockAll)
        {
            return true;
        }
        return freeRaceCount < SaveLoadObj.freeRaceMax;
    }
} // end Race Data

/// <summary>
/// Holds the save data for one horse plus GameData. The constructor fills every horse slot, so Save
/// and Load never reach a null entry. Load reads into these existing objects, so the array length
/// must match the number of horses in the file.
/// </summary>
[System.Serializable] // to save object
public class GameSave
{
    public HorseData[] horses = new HorseData[1]; // 1 player from 25
    public GameData gameData = new GameData();

    public GameSave()
    {
        for (int i = 0; i < horses.Length; i++)
        {
            horses[i] = new HorseData();
        }
    }
    
    public void Save(StreamWriter swr)
    {
        for (int i = 0; i < horses.Length; i++)
        {
            horses[i].Save(swr);
        }
        gameData.Save(swr);
    }

    public void Load(StreamReader srdr)
    {
        for (int i = 0; i < horses.Length; i++)
        {
            horses[i].Load(srdr);
        }
        gameData.Load(srdr);
    }
} // end GameSave

/// <summary>
/// Static entry point owning the save path, the shared savedGame and the version state that the
/// Load methods branch on.
/// </summary>
public static class SaveLoadObj
{
    /// <summary>
    /// Thresholds compared against loadedVersion when reading fields that changed or appeared at
    /// that version.
    /// </summary>
    public static float pre_stamina_version = 26f;
    public static float freeGift_version = 30f;
    public static float savePlaySpin_version = 31f;

    // changes to other save/load menus are read as a bool/int.  If changed must change read as well
    // changes to this save file are numbered below!
    public static float currentVersion = 31f; // 18 5/27 sound s, 19 5/27 sound m, 21 7/2 name generated, 22, after breakable added, and camrpotate, 23, after upgrades overhaul, 24, tilt, 25, downForce, 26 no changes was 26 but problem, 27, stamina added, 29, kit created, meat changed to cows, 30, challenges, shop improvements, economy data added, free gift repeating
    /// <summary>
    /// Set by HorseData.Load when it converts an old distance. Nothing shown here clears it.
    /// </summary>
    public static bool loadedNewVersionChange = false;
    /// <summary>
    /// Set from the file's first line by Load and read by every version check during that load.
    /// </summary>
    public static float loadedVersion = 0f;

    public static int freeRaceMax = 4; // number before has to pay

    private static string saveFileName = "/kdperySaveFile.kdd";
    /// <summary>
    /// The single in-memory save that Save writes and Load fills. Delete replaces it with a new
    /// GameSave, so references taken earlier keep the old object.
    /// </summary>
    public static GameSave savedGame = new GameSave(); // actual saved game

    /// <summary>
    /// Returns false when the save could not be written; the progress in memory stays for the
    /// next save.
    /// </summary>
    public static bool Save()
    {
        try
        {
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. Save " + Application.persistentDataPath + saveFileName);
            }

            // File.Create truncates any existing save before writing the new data. The writer
            // closes the file on a failure too.
            FileStream file = File.Create(Application.persistentDataPath + saveFileName);
            using (StreamWriter sw = new StreamWriter(file))
            {
                if (GameController.DebugLog)
                {
                    Debug.Log(" SaveLoadObj. current version " + currentVersion);
                }
                // The version goes first because Load reads it before any other field.
                sw.WriteLine(currentVersion);
                savedGame.Save(sw);
            }

            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. >>>>>>>>>>>>>>>>>>> SAVE COMPLETE ");
            }
            return true;
        }
        catch (System.Exception e) // more risky
        {
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. Save problem, exception " + e.Message);
            }
            return false;
        }
    } // end Save

    /// <summary>
    /// ReadLine returns null at the end of the file, so these parse helpers throw on a short file,
    /// and Load treats that as corruption.
    /// </summary>
    public static float ReadFloat(StreamReader srdr)
    {
        string tempString = srdr.ReadLine();
        // WriteLine writes floats in the device's culture, with a point or a comma, and the
        // language may have changed since: either one reads as the decimal separator.
        return float.Parse(tempString.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// bool.Parse accepts the True and False text that WriteLine produces for a bool.
    /// </summary>
    public static bool ReadBool(StreamReader srdr)
    {
        string tempString = srdr.ReadLine();
        return bool.Parse(tempString);
    }
    public static int ReadInt(StreamReader srdr)
    {
        string tempString = srdr.ReadLine();
        return int.Parse(tempString);
    }
    public static long ReadLong(StreamReader srdr)
    {
        string tempString = srdr.ReadLine();
        return long.Parse(tempString);
    }
    public static string ReadString(StreamReader srdr)
    {
        string tempString = srdr.ReadLine();
        return tempString;
    }
    
/// <summary>
/// Returns true only when the file exists and parses fully. A missing file returns false and leaves
/// savedGame as it is. Any exception deletes the file, resets savedGame through Delete and returns
/// false.
/// </summary>
public static bool Load()
    {
        try {
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. Load " + Application.persistentDataPath + saveFileName);
            }

            if (File.Exists(Application.persistentDataPath + saveFileName))
            {
                FileStream file = File.Open(Application.persistentDataPath + saveFileName, FileMode.Open);
                using (StreamReader srdr = new StreamReader(file))
                {
                    // Versions are whole numbers, so the float that Save wrote prints without a
                    // decimal part and parses as an int.
                    loadedVersion = ReadInt(srdr);
                    if (GameController.DebugLog)
                    {
                        Debug.Log(" SaveLoadObj. Load version " + loadedVersion + " cur v " + currentVersion);
                    }
                    // Must follow the version read, because the field reads branch on
                    // loadedVersion.
                    savedGame.Load(srdr);
                }

                if (GameController.DebugLog)
                {
                    Debug.Log(" SaveLoadObj.  >>>>>>>>>>>>>>>>>>>  Load Successful ");
                    Debug.Log(" SaveLoadObj. red rose " + savedGame.horses[0].redRoseCount);
                    Debug.Log(" SaveLoadObj. gold rose " + savedGame.horses[0].goldRoseCount);
                }
                return true;
            }
            else // didn't exist
            {
                if (GameController.DebugLog)
                {
                    Debug.Log(" SaveLoadObj. no load file found ");
                }
                return false;
            }
        }
        catch (System.Exception e) // more risky
        {
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. load corrupted, exception " + e.Message + " delete attempt");
            }
            Delete();
            return false;
        }
    }
    
    /// <summary>
    /// savedGame is reset only when a file was actually deleted; with no file, the progress in
    /// memory is kept.
    /// </summary>
    public static void Delete()
    {
        if (GameController.DebugLog)
        {
            Debug.Log(" SaveLoadObj. Delete check DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE");
        }
        if (File.Exists(Application.persistentDataPath + saveFileName))
        {
            File.Delete(Application.persistentDataPath + saveFileName);

            savedGame = new GameSave();
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. Delete Successful  DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE DELETE");
            }
        }
    } // end Delete
    
    /// <summary>
    /// Checks only that the file exists, without reading or validating it.
    /// </summary>
    public static bool ProgressExists()
    {
        if (GameController.DebugLog)
        {
            Debug.Log(" SaveLoadObj. ProgressExists check");
        }
        if (File.Exists(Application.persistentDataPath + saveFileName))
        {
            if (GameController.DebugLog)
            {
                Debug.Log(" SaveLoadObj. ProgressExists Successful");
            }
            return true;
        }
        return false;
    } // end ProgressExists

    /// <summary>
    /// Gives the current UTC time in whole seconds, the same value FindTime returns.
    /// </summary>
    public static long FindNewFreeSpinTime()
    {
        long tempFreeSpin = System.DateTime.UtcNow.Ticks;
        System.TimeSpan timeElapsed = new System.TimeSpan(0, 1, 0);
        tempFreeSpin = tempFreeSpin / System.TimeSpan.TicksPerSecond;
        return tempFreeSpin;
    } // end GetFreeSpin
    public static long FindTime()
    {
        long tempTime = System.DateTime.UtcNow.Ticks;
        tempTime = tempTime / System.TimeSpan.TicksPerSecond;
        return tempTime;
    }
    /// <summary>
    /// Adds minutesAdd to the current UTC time before converting to seconds; for example, 5 minutes
    /// puts the result 300 seconds ahead of FindTime. Integer division drops any partial second.
    /// </summary>
    public static long FindFutureTime(int minutesAdd)
    {
        long tempFreeSpin = System.DateTime.UtcNow.Ticks;
        System.TimeSpan timeElapsed = new System.TimeSpan(0, minutesAdd, 0);
        tempFreeSpin += timeElapsed.Ticks;
        tempFreeSpin = tempFreeSpin / System.TimeSpan.TicksPerSecond;
        return tempFreeSpin;
    }
} // end SaveLoadObj
