/*
 * Runs the party setup screen where up to four players around one screen each choose a horse name
 * and racing silk colors before a race. StartNamesAndSilks clones one name picker and one silk
 * picker per seat, hangs each pair under a rotated parent object and places it by screen aspect.
 * The cloned pickers go into static arrays, so any code can read a player's choices through the
 * static getters by seat number 0 to 3. SetState, TurnOn, UpdateWins and CleanUp relay to those
 * clones. Update runs a countdown that removes trash buttons and then highlights the play button,
 * and a first-time hint sequence highlights seat 0's buttons one step at a time.
 */
using UnityEngine;

public class PickerMenu : MenuBase
{
    /// <summary>
    /// Template pickers: they are cloned once per seat in StartNamesAndSilks and kept hidden
    /// otherwise.
    /// </summary>
    public NameSelectMenu nameSelectCopy;
    public SilkSelectMenu silkSelectCopy;
    public ButtonBase playButton;
    public ButtonBase tracksButton;
    public ButtonBase horseButton;
    /// <summary>
    /// One art object per breed, indexed by partyBreedType, so it needs at least as many entries as
    /// PARTY_BREED_TYPE has values before MAX.
    /// </summary>
    public GameObject[] breedButtonArt;

    static protected float turnAngleTime = 4.5f;

    /// <summary>
    /// These static arrays are shared by every PickerMenu and are read by the static getters below;
    /// they are null until StartNamesAndSilks runs and again after CleanUp.
    /// </summary>
    public static NameSelectMenu[] nameSelectMenuList;
    public static SilkSelectMenu[] silkSelectMenuList;
    /// <summary>
    /// Per-seat empty parents that carry both pickers of a seat, so rotating or moving one parent
    /// moves that seat's name and silk picker together.
    /// </summary>
    public static GameObject[] parentPickerObjList;
    public GameObject emptyObjCopy;
    public GameObject trainingGroupText;

    public SecondsTimeText pickTimeText;

    protected float turnAngle;
    /// <summary>
    /// Guards StartNamesAndSilks so the per-seat clones are built once; CleanUp clears it so they
    /// can be rebuilt.
    /// </summary>
    protected bool didInit;
    protected bool turnAngleFlipped;
    protected float turnAngleTimer;

    public static int horseNameCount = 0;
    public static string[] horseNames;
    /// <summary>
    /// Steps of the first-time hint sequence; each value names the button that
    /// SetFirstTimeProgressShine highlights next.
    /// </summary>
    protected enum FIRST_TIME_PROGRESS
    {
        NONE = 0,
        NEXT_NAME = 1,
        PAINT = 2,
        SILK = 3,
        RACE = 4
    }

    public enum PARTY_BREED_TYPE
    {
        HORSE = 0,
        TURKEY,
        WINTER,

        MAX
    }
    /// <summary>
    /// Static, so the chosen breed carries over between menu instances; it indexes breedTypeNames
    /// and breedButtonArt, whose orders match this enum.
    /// </summary>
    public static int partyBreedType = (int)PARTY_BREED_TYPE.HORSE;

    public GameObject nextShineObject;
    protected FIRST_TIME_PROGRESS firstTimeProgress = FIRST_TIME_PROGRESS.NEXT_NAME;

    /// <summary>
    /// Display names for the breed button, in the same order as PARTY_BREED_TYPE.
    /// </summary>
    private static string[] breedTypeNames = new string[] { "Horses", "Turkeys", "Winter" };
    public static string[] HORSE_NAMES_DEFAULT =   new string[] {
        "Wylde Katz","Gohomeyouredrunk","Pale Rider","Presidential Eunuch","Venal Winnings","Who's Here?","Tail Sniffer","Lemon","MISSION ACCOMPLISHED","Kobayashi Marooned",
        "Skin N Bones","Lightning McKing","Neil Young And","TakeAHike","Flower Power","Frogdice Filly","Day Late","Professor Tweed Steed","Geronimo!","Punxsutawney Filly",
        "Died Laughing","Ivonna Hurl","Synapse Lapse","OnceMoreWithFeeling","Early Bird","Hippy-Dippy Bologna","Cursed Legacy","Horseradish","Debbie Double-Downer","Bought The Farm",
        "Venerable Contributions","SHhhhhhhhh","Astronomical Chances","I Can Haz Win?","Frog Fractions II","Horsinaround","Grand Poobah","Quit Beating Me","Crazy Me","Stop Talking Francis",
        "Daddy's Girl","Rx Mule","Catch Up Mustard","OkeeDokee","Empty Gesture","Blind As A","Stop Nagging Me","Meh","Gumption Junction","A.W.O.L.",
        "Copyright Infringment","Snap My Pick-cha","Dominos Fallin'","Gotta Tinkle","3, 2, 1...CLEAR!!!","Going Out of Business","Horsenado","BuyThatForaDollar","Oops I Tripped","CWutI Did There",
        "Hit Snooze","Chunky Dory","Lead To Water","He's Dead, Jim","Fallen Arches","Mulder's Mare","Petey Stampedey","Come Again, Sweet Lips?","Win-Win Whinny","Hug Smuggler",
        "Shark Jumper","Crash Course","Kentucky Mule","Jabberjockey","Gentleman Caller","Sudden Valley","Fun Dumpster","Kerbopple","Daisy Chain Reaction","Warp Speed",
        "TherecanbeonlyONE","Sissy Sisyphus","ChuckA BadLuck","Trigger Happy","Sugar High","Gandell's Gold","FTW","Go For Broke","William Withers","No No-Win Scenarios",
        "Saddleless","Green Behind the Ears","Me Powered","Pestilence","Coulter's Crutch","Double Take","Low Expectations","CARDiac Arrest","Save Your Energy","Mommy's Best",
        "Licensed Franchisee","Out to Pasture","I. Win. Period.","Optimissed Prime","Eat My Dust","Paywall","Sonic the HedgeHorse","Crippled Creek","Catch That Worm","Hannukah Harry",
        "Plough Puller","TwoScoop Trot","Arrested Development","Blindside","On Draught","Wakemewhenitsover","Disasterpiece Theater","Roygee Biv","Kentucky Fried","Gone in 360 Seconds",
        "MyGo GotUpAndWent","Common Valor","Deus Ex MashedPotatoes","Try Try Again","Happy Hooves","First Succeed-er","Break-a Leg","Goes to 11","Trojan Pony","LegUp SmackDown",
        "Howdy Neigh-bor","Tea Party Tina","Blamethrower","Seer Sucker","Up the Auntie","Hissy Fit","Bumper to Bumper","3 Hooves Intha Grave","Wrong Number","Freudian Slipshod",
        "Seat Filler","Neo","Busted Gasket","When Pigs Fly","Beast Walker","Meme Generator","MacGuffin on a Stick","Fruitless Efforts","Santa's Lil Helper","ShowMeTheWater",
        "Proxy","With No Name","Hobble Hobby","WantMyTwoDollars","Dead End Delivery","Flossy Every Night","Young Whippersnapper","Pal-o-Mine-O","Achilles' Heel","Whirlpool",
        "Lose-Lose Leader","Curbstomp","All Look Same","Robot Ron 2084","C Horse","Haricot Vert","Devil's Walking Stick","Glacier","Caballo Frito","Gun Jumper",
        "2ndIsTheFirstLoser","Tippy Tongue","Genesis Device","Pot Kettle Black","Incorrigible Ingrate","Middle of NOwhere","Dollar Short","King's Royal Steed","Wrathful Grapes","Push My Lucky Buttons",
        "Minimus","GetOff YourHigh","Once A Fool","Foiled Again And Again","4-Legged Tauntaun","Yo Mama","Mint Jew Lope","T for Tiberius","Hot Hooves","Blind Luck",
        "Charlestown Chew","0 to 60","Herpapotamus","Super Soul Slew","Occupy","Kenuppy Nerpy","Hope Sinks","Shall Not Pass","Hoofin' It","Game Over Dude",
        "Tons o' Fun","Dirtclod Taste Tester","Rose Breaker","Dirty Indescretion","Bringing Up the Rear","Perfecta","Mudd Skipper","Not My 1st Rodeo","Crippling Deficiencies","Whoa Nelly",
        "Gut Buster","Cin-derp-ella","A Dark Horse","GetItIn Gear","Horseocalypse","Penny For Your Draughts","Thruxton","Wrong Stuff","IllEatMyHat","Loss Leader",
        "746 Watts","Over-Under A Barrel","Disaster Donor","Walking Timebomb","Not Furlong","Rosebud Armstrong","PARKOUR!!!","Grumpy Horse","Hot Brown","Marzey Doats",
        "Levine's Lope","Handicap Accessible","Sunken Dreams","Off Course of Course","Free Ride","Mane Event","StingRaySprint","Blunderstorm","Fleur De Lisp","Walking Dead Last",
        "Y. Bother","Most Derpy Knight","Saddle Funk","Little Help Here","Unctuous Utopia","Weapon of Choice","AllYourOats AreBelongToUs","Sick and Tired","Gotcher Nose","Always the Maiden",
        "Cautionary Tail","Bad Horse","LikeFast ButNot","One-Trick Pony","Derp Vader","Pegasus","Not A Chance","Hoof It Harry","Greenbroke","Dashed Hope",
        "Pregnant Paws","GivinHerAllShesGot","Colonoscopy","Bridge Jumper","Chariots On Fire","Saddleback Jack","Lope","C U Next Fall","Patronus","Low Battery",
        "Pitch Drop","Young and the Restless Gun","Admirable Admiral","Poor Loser","Sir Mountable","Enough Already","Murple Murple","King's Question","Dozen Garland of Roses","Umber Hulk",
        "Little Hoofen Annie","Herd Bound Humphrey","Turtle Trot","Set It OFF","Dragstrip Dandy","Ergot Iwin","Bet Terbe Lieveit","Sooty Stallion","Hard Knock","2Cents Worth",
        "Exceptional Mediocrity","You Call That A Hat?","Johnson's Julip","Long in the Shot","Phlebotomist","Daily Double URLUCK","Pushed Aside-Saddle","DontDrinkThe","Stud Finder","Corn Hole",
        "Milliner's Money Maker","Backstretch","L7","Brokedown Palace","DNF-DNR-DOA","Pole Position","Call Me Bathorse","Spilt Milk","Derpalong Cassidy","Explosionade",
        "Day of WRECKoning","Glue","Speed Bump","Four20","ShootmeAtthefinish","Hail Mary","Futile A Tack","Paramini-horsemanitis","Nard Kick","Long Inda Tooth",
        "Charley","Tiny Danza","Filly Cheesestakes","Questionable","Hoosier Daddy","Caboose","U Betcha","Midwifery","Three-legged Threat","Waste of Feed",
        "Snail's Pace","ThoroughBREADwinner","Taco Tuesday","My Inheritance","Finger Twister","Crutches","Snout to Tail","Bomb-proof","Hashtag","Atta Loss",
        "StunningLackofForesight","On The Fence","Derpling","Foolish Meanderings","Dead Heat Dandy","Call it a Haunch","Myles Away","Other White Meat","Sage Julip","Pony Up Ponyboy",
        "Scratch","Garple Bargie","Dog Named Indiana","Deus ex Equina","Crouping Cough","Night Mare","Five O'clock Somewhere","Bet On Black Plague","Nixon's Nag","Too Many Chefs",
        "Ulazy Underdog","Fleabitten Grey Varmint","Aint Whatshe Usedtobe","Rural Juror","Totally Stoppable","AppaLoseItAll","Unshod","Shadowfacsimile","War of Roses","Forever Alone",
        "Colt Named Sue","Ponzi's Pedigree","Third Mortgage","No True Hoosier","U LookinAtMe?","Jumped The Track","Bluegrass Bomb","Hot to Trot","Nowhere Fast","Tack-less Monster",
        "Son of a Buck","Rudolph","Battalion Stallion","Clyde's Fail","Slomo","House Always Loses","Fender Bender","Wait, What?","Fouts' Folly","Omphaloskepsis",
        "Track Less Traveled","Bleak Prospect","Annual Disappointment","Hi Ho Aluminum","All Kinds of Wither","Roll Out The Barrel","Epwna","Over The Hill","Admin's Assistant","100 Dollar Stammer",
        "Mare Today","Circle the Oval","8-Bit","FUBAR Filly","Old Grey","Griffin's Gelding","Barnsour Beauty","Newb-ling","Chinny-chin-chin","Molasses",
        "Quarterhorse Muncher","CutTheHorseplay","Broken Promise","And Beetlebaum","Neigh Sayer","Dollar Short","SerenDERPity","Miles Prower","Senor Eduardo","Final Four",
        "Unstable","Spiliotis' Stud","Typhoid Mare","And The Winner Is","Miss Direction","Dogfood","Pascal's Wager","Christmas Is Ruined","Onomatopoeia","No Show",
        "Ta Heckenback","Giddy Down","My Little Brony","KindOfA Big Deal","Rita Hayward","Million to One","Nagging Suspicion", "Born Loser"
    };

    /// <summary>
    /// Wires the buttons to this menu, shows the current breed's label and art if a breed button
    /// exists, fills the name pool and hides the templates until they are cloned.
    /// </summary>
    public override void Start()
    {
        base.Start();

        playButton.parentMenu = this;
        if (horseButton != null)
        {
            horseButton.parentMenu = this;
            horseButton.SetButtonText(breedTypeNames[partyBreedType]);
            SetBreedArt();
        }

        // Must run before any name pick, because SetNewNamePicks and GetHorseName read horseNames.
        LoadHorseNames();


        nameSelectCopy.gameObject.SetActive(false);
        silkSelectCopy.gameObject.SetActive(false);


    }

    /// <summary>
    /// Hides every breed art object and then shows the one for partyBreedType, so exactly one stays
    /// visible.
    /// </summary>
    private void SetBreedArt()
    {
        if (breedButtonArt != null)
        {
            for (int i = 0; i < breedButtonArt.Length; i++)
            {
                breedButtonArt[i].gameObject.SetActive(false);
            }
            breedButtonArt[partyBreedType].gameObject.SetActive(true);
        }
    }

    void LoadHorseNames()
    {

        LoadFileHorseNames("HorseNames.txt");
    }



    /// <summary>
    /// Resets horseNameCount, builds a platform-specific streaming-assets path for the file name
    /// and logs it when debug logging is on, then fills horseNames with a copy of
    /// HORSE_NAMES_DEFAULT and returns true.
    /// </summary>
    bool LoadFileHorseNames(string fileName)
    {
        horseNameCount = 0;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            fileName = Application.dataPath + "/Raw/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            fileName = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
        }
        else
        {
            fileName = Application.dataPath + "/StreamingAssets/" + fileName;
        }
        if (GameController.DebugLog)
        {
            Debug.Log("LoadFileHorseNames " + fileName);
        }
        int i = 0;


        // horseNames is a separate array, so later changes to it leave HORSE_NAMES_DEFAULT as it
        // is.
        horseNames = new string[HORSE_NAMES_DEFAULT.Length];
        for (int u = 0; u < HORSE_NAMES_DEFAULT.Length; u++)
        {
            horseNames[u] = HORSE_NAMES_DEFAULT[u];
        }
        return true;
    }

    /// <summary>
    /// Valid only after StartNamesAndSilks, with playerNum from 0 to 3; it maps the seat's chosen
    /// index into the shared name pool.
    /// </summary>
    public static string GetHorseName(int playerNum)
    {
        return horseNames[nameSelectMenuList[playerNum].horseNameIndex];
    }

    /// <summary>
    /// Reads the seat's current back color straight from its silk picker, so it reflects the latest
    /// choice.
    /// </summary>
    public static UnityEngine.Color GetSilkBackColor(int playerNum)
    {
        return silkSelectMenuList[playerNum].silkBackColor;
    }

    public static UnityEngine.Color GetSilkFrontColor(int playerNum)
    {
        return silkSelectMenuList[playerNum].silkFrontColor;
    }

    public static GameObject GetSilkFrontObject(int playerNum)
    {
        // Indexes this player's own silk picker's front-object table (each picker shuffles its
        // own) with the player's chosen silk front index.
        return silkSelectMenuList[playerNum].silkFrontObjs[silkSelectMenuList[playerNum].silkFrontIndex];
    }



    /// <summary>
    /// Empty in this class; being virtual, it can be overridden for a one-player layout.
    /// </summary>
    public virtual void StartNamesAndSilksSolo(Vector3 startPos)
    {

    }

    /// <summary>
    /// Builds four seats from startPos, which must hold at least four positions. Name pickers are
    /// cloned first and given random names, then silk pickers are cloned, shuffled and given
    /// colors, and finally both are parented under a rotated per-seat object and moved into place
    /// for the current aspect ratio.
    /// </summary>
    public virtual void StartNamesAndSilks(Vector3[] startPos)
    {
        if (GameController.DebugLog)
        {
            Debug.Log("picker menu StartNamesAndSilks orig " + didInit);
        }

        // Repeat calls do nothing until CleanUp resets didInit, so the seats are never duplicated.
        if (!didInit)
        {
            didInit = true;
            //SPLIT TO FOUR
            nameSelectCopy.gameObject.SetActive(true);
            silkSelectCopy.gameObject.SetActive(true);

            nameSelectMenuList = new NameSelectMenu[4];
            // Name pickers sit 2 units above their seat position, and origPos records that raised
            // spot.
            Vector3 testOffset = new Vector3(0, 2, 0);

            for (int i = 0; i < nameSelectMenuList.Length; i++)
            {
                nameSelectMenuList[i] = GameObject.Instantiate<NameSelectMenu>(nameSelectCopy, startPos[i], Quaternion.identity);
                nameSelectMenuList[i].origPos = startPos[i] + testOffset;
                nameSelectMenuList[i].gameObject.transform.position = startPos[i] + testOffset;

                // StartName(i) gives each seat an initial name, but SetNewNamePicks below replaces
                // it with a spread of random picks.
                nameSelectMenuList[i].StartName(i);
                nameSelectMenuList[i].SetPlayerNum(i);
            }
            nameSelectCopy.gameObject.SetActive(false);
            SetNewNamePicks();

            silkSelectMenuList = new SilkSelectMenu[4];
            for (int i = 0; i < silkSelectMenuList.Length; i++)
            {
                silkSelectMenuList[i] = GameObject.Instantiate<SilkSelectMenu>(silkSelectCopy, startPos[i], Quaternion.identity);
                silkSelectMenuList[i].SetPlayerNum(i);
                // Each seat shuffles its own silk front table, which is why GetSilkFrontObject
                // indexes the seat's own table.
                silkSelectMenuList[i].RandomizeSilkArrangement(6);
            }
            silkSelectCopy.gameObject.SetActive(false);
            SetNewSilkPicks();

            parentPickerObjList = new GameObject[4];
            for (int i = 0; i < parentPickerObjList.Length; i++)
            {
                parentPickerObjList[i] = GameObject.Instantiate<GameObject>(emptyObjCopy, startPos[i], Quaternion.identity);
                // Parenting happens after the clones are placed, so each picker keeps its world
                // position and rotates with its seat parent.
                nameSelectMenuList[i].transform.parent = parentPickerObjList[i].transform;
                silkSelectMenuList[i].transform.parent = parentPickerObjList[i].transform;
                silkSelectMenuList[i].winsCounter.SetParent(silkSelectMenuList[i].gameObject);
            }
            // Seats 1, 2 and 3 are turned 90, 180 and 270 degrees about the screen axis so each
            // faces a different side; seat 0 stays unrotated.
            parentPickerObjList[1].gameObject.transform.eulerAngles = new Vector3(0, 0, 90);
            parentPickerObjList[2].gameObject.transform.eulerAngles = new Vector3(0, 0, 180);
            parentPickerObjList[3].gameObject.transform.eulerAngles = new Vector3(0, 0, 270);

            // aspectLerp blends between two layouts; Mathf.Lerp clamps it to 0..1. For seats 1 and
            // 3, 0 gives an x shift of 2.25, 1 gives 4 and 0.5 gives 3.125, always with a y shift
            // of 4.
            float aspectLerp = GameController.staticGC.AspectRatioLerp();
            Vector2 rightSide = new Vector2(4, 4);
            Vector2 leftSide = new Vector2(2.25f, 4);
            // topSide and bottomSide are equal, so seats 0 and 2 always move by (0.4, -1) and
            // (-0.4, 1) whatever the aspect.
            Vector2 topSide = new Vector2(0.4f, -1);
            Vector2 bottomSide = new Vector2(0.4f, -1);
            int counter = 0;
            parentPickerObjList[counter].transform.position += new Vector3(Mathf.Lerp(bottomSide.x, topSide.x, aspectLerp), Mathf.Lerp(bottomSide.y, topSide.y, aspectLerp), 0);
            counter++;
            // Seats 1 and 3 are the sideways ones, so their silk pickers switch to the tall
            // layout; seats 0 and 2 get the wide layout below.
            silkSelectMenuList[counter].SetTall();
            parentPickerObjList[counter].transform.position += new Vector3(Mathf.Lerp(leftSide.x, rightSide.x, aspectLerp), Mathf.Lerp(leftSide.y, rightSide.y, aspectLerp), 0);
            counter++;
            // Seat 2 is opposite seat 0, so it is moved by the negated offset; the same holds for
            // seat 3 against seat 1.
            parentPickerObjList[counter].transform.position -= new Vector3(Mathf.Lerp(bottomSide.x, topSide.x, aspectLerp), Mathf.Lerp(bottomSide.y, topSide.y, aspectLerp), 0);
            counter++;
            silkSelectMenuList[counter].SetTall();
            parentPickerObjList[counter].transform.position -= new Vector3(Mathf.Lerp(leftSide.x, rightSide.x, aspectLerp), Mathf.Lerp(leftSide.y, rightSide.y, aspectLerp), 0);
            counter++;

            //add an offset to prevent the silk group from being over the names in a vertical layout
            Vector3 extraOffset = new Vector3(1.5f, -1.5f, 0);
            int counter2 = 0;
            // These offsets apply in world space to the silk group alone, so seat 0 moves by (1.5,
            // -1.5) and seat 2 by (-1.5, 1.5).
            silkSelectMenuList[counter2].silkGroupObj.transform.position += extraOffset;
            silkSelectMenuList[counter2].SetWide();
            counter2 += 2;
            silkSelectMenuList[counter2].silkGroupObj.transform.position -= new Vector3(extraOffset.x, extraOffset.y, 0);
            silkSelectMenuList[counter2].SetWide();

            Vector3 extraOffset2 = new Vector3(-1.5f, 0, 0);
            int counter3 = 1;
            // Sideways seats shift their name pickers in x: seat 1 by -1.5 and seat 3 by +1.5.
            nameSelectMenuList[counter3].transform.position += extraOffset2;
            counter3 += 2;
            nameSelectMenuList[counter3].transform.position -= extraOffset2;
        }

    }

    /// <summary>
    /// Turns off all four hint highlights and then lights only the one matching firstTimeProgress;
    /// NONE leaves them all off. Only seat 0's buttons take part in the hints.
    /// </summary>
    protected void SetFirstTimeProgressShine()
    {
        if(GameController.DebugLog)
        {
            Debug.Log(" firstTimeProgress " + firstTimeProgress);
        }
        nameSelectMenuList[0].nextButton.TurnOffShine();
        silkSelectMenuList[0].nextButton.TurnOffShine();
        silkSelectMenuList[0].prevButton.TurnOffShine();
        playButton.TurnOffShine();
        
        switch (firstTimeProgress)
        {
            case FIRST_TIME_PROGRESS.NEXT_NAME:
                nameSelectMenuList[0].nextButton.TurnOnShine();
                break;
            case FIRST_TIME_PROGRESS.PAINT:
                //back color
                silkSelectMenuList[0].nextButton.TurnOnShine();
                break;
            case FIRST_TIME_PROGRESS.SILK:
                silkSelectMenuList[0].prevButton.TurnOnShine();
                break;
            case FIRST_TIME_PROGRESS.RACE:
                playButton.TurnOnShine();
                break;
        }
    }

    /// <summary>
    /// Each click handler advances the hint only from its own step, so clicks made out of order
    /// leave the sequence where it is. The chain runs NEXT_NAME, PAINT, SILK and then RACE.
    /// </summary>
    public void NextNameClicked()
    {
        if (firstTimeProgress == FIRST_TIME_PROGRESS.NEXT_NAME)
        {
            firstTimeProgress = FIRST_TIME_PROGRESS.PAINT;
            SetFirstTimeProgressShine();
        }
    }

    public void PaintClicked()
    {
        if (firstTimeProgress == FIRST_TIME_PROGRESS.PAINT)
        {
            firstTimeProgress = FIRST_TIME_PROGRESS.SILK;
            SetFirstTimeProgressShine();
        }
    }

    public void SilkClicked()
    {
        if (firstTimeProgress == FIRST_TIME_PROGRESS.SILK)
        {
            firstTimeProgress = FIRST_TIME_PROGRESS.RACE;
            SetFirstTimeProgressShine();
        }
       
    }

    /// <summary>
    /// Destroys every seat clone and nulls the static lists, so the static getters cannot be used
    /// until StartNamesAndSilks runs again.
    /// </summary>
    public void CleanUp()
    {
        didInit = false;
        GameController.staticGC.setFirstLoad = true;
        if (nameSelectMenuList != null)
        {
            for (int i = 0; i < nameSelectMenuList.Length; i++)
            {
                if (nameSelectMenuList[i] != null)
                {
                    Destroy(nameSelectMenuList[i].gameObject);
                }
            }
            nameSelectMenuList = null;
        }

        if (silkSelectMenuList != null)
        {
            for (int i = 0; i < silkSelectMenuList.Length; i++)
            {
                if (silkSelectMenuList[i] != null)
                {
                    // The silk picker's parent is the seat object it shares with the name picker,
                    // so destroying that parent removes the seat container as well.
                    Destroy(silkSelectMenuList[i].gameObject.transform.parent.gameObject);
                    Destroy(silkSelectMenuList[i].gameObject);
                }
            }
            silkSelectMenuList = null;
        }

    }
    /// <summary>
    /// Recenters the 2D camera, resets the hint sequence to NEXT_NAME and shows any seat pickers
    /// that exist.
    /// </summary>
    public override void TurnOn()
    {
        base.TurnOn();
        GameController.staticGC.camera2D.ResetToOrigin();

        playButton.TurnOffShine();


        // The progress is reset here without refreshing highlights; the new state shows only at
        // the next SetFirstTimeProgressShine call.
        firstTimeProgress = FIRST_TIME_PROGRESS.NEXT_NAME;
        if (nameSelectMenuList != null)
        {
            for (int i = 0; i < nameSelectMenuList.Length; i++)
            {
                if (nameSelectMenuList[i] != null)
                {
                    nameSelectMenuList[i].gameObject.SetActive(true);
                }
            }
        }

        if (silkSelectMenuList != null)
        {
            for (int i = 0; i < silkSelectMenuList.Length; i++)
            {
                if (silkSelectMenuList[i] != null)
                {
                    silkSelectMenuList[i].gameObject.SetActive(true);
                }
            }
        }
        
        if (tracksButton != null)
        {
            // The tracks button appears only once racesRunCountParty is 2 or more.
            if(GameController.staticGC.racesRunCountParty > 1)
            {
                tracksButton.gameObject.SetActive(true);
            }
            else
            {
                tracksButton.gameObject.SetActive(false);
            }
        }

        // Selects the first track for the current breed each time the menu opens.
        GameController.staticGC.FindFirstBreedTrackParty((PARTY_BREED_TYPE)partyBreedType);
    }

    /// <summary>
    /// After the base call, this reads currentState; entering ACTIVE zeroes the turn-angle timer,
    /// flag and angle. The state is then passed to every seat picker so they switch along with this
    /// menu.
    /// </summary>
    public override void SetState(STATE newState)
    {
        base.SetState(newState);
        switch (currentState)
        {
            case STATE.ACTIVE:
                turnAngleTimer = 0;
                turnAngleFlipped = false;
                turnAngle = 0;
                break;

            case STATE.OFF:
                break;
        }

        if (nameSelectMenuList != null)
        {
            for (int i = 0; i < nameSelectMenuList.Length; i++)
            {
                if (nameSelectMenuList[i] != null)
                {
                    nameSelectMenuList[i].SetState(currentState);
                }
            }
        }

        if (silkSelectMenuList != null)
        {
            for (int i = 0; i < silkSelectMenuList.Length; i++)
            {
                if (silkSelectMenuList[i] != null)
                {
                    silkSelectMenuList[i].SetState(currentState);
                }
            }
        }
    }

    /// <summary>
    /// Copies each seat's win total from winsIntList by seat index, so that list needs at least
    /// four entries.
    /// </summary>
    public void UpdateWins()
    {
        if (silkSelectMenuList != null)
        {
            for (int i = 0; i < silkSelectMenuList.Length; i++)
            {
                silkSelectMenuList[i].winsCounter.SetWinCount(GameController.staticGC.winsIntList[i]);
            }
        }
    }

    /// <summary>
    /// Picks a random start name and gives each later seat a name a quarter of the pool further on,
    /// wrapping at the end. With 400 names the spread is 399 / 4 = 99, so a start of 350 gives 350,
    /// 449 - 400 = 49, 148 and 247.
    /// </summary>
    public void SetNewNamePicks()
    {
        if (nameSelectMenuList != null)
        {
            // Unity's integer Random.Range excludes its upper bound, so the start index falls in 0
            // to Length - 2.
            int nameIndex = Random.Range(0, horseNames.Length - 1);
            int spread = (horseNames.Length - 1) / 4;
            for (int i = 0; i < nameSelectMenuList.Length; i++)
            {
                if (nameSelectMenuList[i] != null)
                {
                    nameSelectMenuList[i].StartName(nameIndex);
                    nameIndex += spread;
                    if (nameIndex >= horseNames.Length)
                    {
                        nameIndex -= horseNames.Length;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives seats consecutive silk indices from a random start, wrapping to 0 at
    /// SilkSelectMenu.silkFrontCount, so neighboring seats get different silks.
    /// </summary>
    public void SetNewSilkPicks()
    {
        if (nameSelectMenuList != null)
        {
            // With four silk pickers this is Random.Range(0, 3), so the start index is 0, 1 or 2.
            int silkIndex = Random.Range(0, silkSelectMenuList.Length - 1); ;    
            for (int i = 0; i < silkSelectMenuList.Length; i++)
            {
                if (silkSelectMenuList[i] != null)
                {
                    silkSelectMenuList[i].StartSilk(silkIndex);
                    silkIndex++;
                    if (silkIndex >= SilkSelectMenu.silkFrontCount)
                    {
                        silkIndex = 0;
                    }
                }
            }
        }
    }

    public void ResetMenu()
    {
        SetState(STATE.ACTIVE);
    }

    /// <summary>
    /// Turning this menu off first deactivates the seat pickers through SetState before training is
    /// prepared.
    /// </summary>
    public virtual void GoNext()
    {
        SetState(STATE.OFF);
        GameController.staticGC.PrepareTraining();
    }

    /// <summary>
    /// Runs the pick countdown. startStateTime holds the time before this frame, so each threshold
    /// test fires only on the one frame where the time crosses it.
    /// </summary>
    void Update()
    {
        float startStateTime = currentStateTime;
        currentStateTime += Time.deltaTime;

        switch (currentState)
        {
            case STATE.ACTIVE:
                if (pickTimeText.gameObject.activeSelf)
                {
                    // Shows the seconds left until pickerMaxTime; the value goes below zero once
                    // that time has passed.
                    pickTimeText.PrepTimeForDraw(GameController.pickerMaxTime - currentStateTime);
                }
                // Trash buttons go away 2 seconds plus one button hold before the limit. With
                // pickerMaxTime 30 and buttonHoldTime 1, that happens on the frame crossing 28
                // seconds... corrected: on the frame crossing 27 seconds.
                float trashTime = GameController.pickerMaxTime - 2 - TrashButton.buttonHoldTime;
                if (startStateTime <= trashTime && currentStateTime > trashTime)
                {
                    for (int i = 0; i < silkSelectMenuList.Length; i++)
                    {
                        silkSelectMenuList[i].RemoveTrashButton();
                    }
                }
                // When the time limit passes, the play button starts to glow to prompt the
                // players.
                if (startStateTime <= GameController.pickerMaxTime && currentStateTime > GameController.pickerMaxTime)
                {
                    playButton.TurnOnShine();
                }
                break;

            case STATE.OFF:
                break;
        }
    }

    /// <summary>
    /// Presses are ignored unless the menu is active and more than 0.01 seconds have passed since
    /// the state began. Only PLAY returns true; a breed change returns false.
    /// </summary>
    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        if (currentState == STATE.ACTIVE && currentStateTime > 0.01f)
        {
            switch (buttonIndex)
            {
                case ButtonBase.BUTTONS.PLAY:
                    GameController.staticGC.PlayButtonSound();
                    GoNext();
                    return true;

                case ButtonBase.BUTTONS.NEXT_TYPE:
                    // Cycles HORSE, TURKEY, WINTER and back to HORSE, then updates the track, the
                    // label and the art to match the new breed.
                    partyBreedType++;
                    if (partyBreedType >= (int)PARTY_BREED_TYPE.MAX)
                    {
                        partyBreedType = (int)PARTY_BREED_TYPE.HORSE;
                    }
                    GameController.staticGC.FindFirstBreedTrackParty((PARTY_BREED_TYPE)partyBreedType);
                    buttonDown.SetButtonText(breedTypeNames[partyBreedType]);
                    SetBreedArt();
                    break;
            }

        }
        return false;
    }
}
