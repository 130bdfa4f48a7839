/*
 * Runs one racer's control panel: two hoof touch areas plus two keyboard keys, the horse name and
 * silks, the countdown, and the finish place with a fading flash and roses. SetPlayerNum picks the
 * keys and screen position from the player index and then sets the name and silks; PrepareForRace
 * shows the countdown and stores a camera-relative offset; StartRace swaps in key letters and, in
 * multiplayer, training prompts. While the left hoof object is active, Update keeps the panel
 * following camera2D, turns key presses into hoof touches and, in single player, runs the whip
 * crack timers. The hoofs call back into HoofTouched, which pushes the horse, advances training,
 * may play a whip crack and sets off stomp explosions. SetWinPlace keeps only the first place it
 * is given, after which Update fades the flash and roses.
 */
using UnityEngine;

public class PlayerTouchArea : MonoBehaviour {

    public hoofTouch									hoofLeft;
    public hoofTouch									hoofRight;
    public HorsePlayer									horsePlayer;
    public GameObject 									playerNumText;
    public GameObject 									playerNumTextBIG;
    public GameObject 									horseNameText;
    public GameObject 									horseNameTextBlack;			// The black behind to make the text read better
    public GameObject 									horseNameTextBlack2;
    public GameObject 									startMessage;
    public GameObject 									winText;
    public GameObject 									countdownText;
    public GameObject 									frameObj;
    public GameObject 									rosesObj;
    public GameObject 									flashObj;
	public GameObject 									silkBack;					// The back of the silk visual
    public GameObject 									silkFront;					// Front of the silk visual
    public GameObject 									letterKeyLeft;				// for desktop include left hoof touch key
    public GameObject 									letterKeyRight;				// for desktop include right hoof touch key
    public GameObject                                   clickLeftMessage;
    public GameObject                                   clickRightMessage;
    public GameObject                                   clickBothMessage;

    /// <summary>
    /// Rose alpha eases toward this value after a finish, starting from 2 as set in SetWinText.
    /// </summary>
    static float                                        roseAlphaFinish = 0.3f;
    /// <summary>
    /// Tap threshold for a whip crack is restored to 5 when a tap window runs out; after each crack
    /// a new threshold is drawn from these bounds (Random.Range with ints, so 3 to 19).
    /// </summary>
    static int                                          whipcrackTapCountMaxStart = 5;
    static int                                          whipcrackTapCountResetMax = 20;
    static int                                          whipcrackTapCountResetMin = 3;
    /// <summary>
    /// Indexed by player number, so entry i pairs with keysRight[i]; player 0 uses Z and X, player
    /// 3 uses Q and W.
    /// </summary>
    static KeyCode[]                                    keysLeft        = { KeyCode.Z, KeyCode.N,KeyCode.O,KeyCode.Q }; // Notice it's lowercase. We need to capitalize the letter shown here.
    static KeyCode[]                                    keysRight       = { KeyCode.X, KeyCode.M,KeyCode.P,KeyCode.W }; // Notice it's lowercase. We need to capitalize the letter shown here.

    /// <summary>
    /// Set by PrepareForRace, SetSilks and SetPlayerNum; only while true does Update move the panel
    /// along with the camera.
    /// </summary>
    bool			                                    inActiveUse = false;		// Accidentally touched while off-screen?

    /// <summary>
    /// -1 means no place yet; SetWinPlace only accepts a place while it is -1, and PrepareForRace
    /// puts it back.
    /// </summary>
    public int			                                winPlace = -1;
    int				                                    playerNum;                  // Corresponds to the index of the objects in GameController.cs
    float			                                    flashAlpha = 1;
    float			                                    roseAlpha = 1;
    /// <summary>
    /// x and y are added to the camera position in Update; z is used as an absolute depth.
    /// </summary>
    Vector3			                                    posOffset;

    bool                                                isTraining = false;         // Use the traning steps?
    TRAINING_STATE                                      trainingState = TRAINING_STATE.NONE;
    float                                               trainingStateTime = 0;
    int                                                 trainingTapCount = 0;
    /// <summary>
    /// With 5, the fourth training tap shows the "both" prompt and the fifth hides all prompts.
    /// </summary>
    int                                                 trainingTapCountMax = 5;    // How many taps to act as a guide for the player

    // Temp solution for yet another whip crack solution in single player
    float                                               whipcrackTapTimeMax = 0.3f;     // As long as we keep tapping, this keeps resetting to this amount. Otherwise the count is reset (in update()) after the timer resets. Since it's not dyn alloc'd we can put it in either or OnEnable/Disable.
    /// <summary>
    /// Tap window that counts taps toward a whip crack; while above 0, taps add to
    /// whipcrackTapCount.
    /// </summary>
    float                                               whipcrackTapTime = 0;
    int                                                 whipcrackTapCount = 0;
    int                                                 whipcrackTapCountMax = 5;
    int                                                 whipcrackCoolCount = 0;       // Count how many times we've whip cracked before enforcing cool down
    int                                                 whipcrackCoolCountMax = 5;
    /// <summary>
    /// Starts at 3, so in single player whip cracks are blocked for the first 3 seconds of Update
    /// ticks, and again for 3 seconds after each fifth crack.
    /// </summary>
    float                                               whipcrackCoolTimer = 3;      // Since we don't want a huuuuge number to increment in whipCoolTimeMax, we'll subtract it instead once you reach the cooldown count.
    float                                               whipcrackCoolTimeMax = 3;

    public enum HOOF_TOUCH : int {
        LEFT = 0,
        RIGHT
    }

    /// <summary>
    /// RIGHT is value 0, but StartRace always begins training at LEFT.
    /// </summary>
    private enum TRAINING_STATE : int {
        RIGHT = 0,
        LEFT,
        BOTH,
        NONE,
    }

    KeyCode                                             keyLeft;
    KeyCode                                             keyRight;

    private void Start () {
        // On the iPhone5AspectRatio layout the start message is shrunk to 80% in x and y.
        if (GameController.staticGC.iPhone5AspectRatio()) {
            float startMessageScale = 0.8f;
            startMessage.transform.localScale = new Vector3(startMessageScale,startMessageScale,1);
        }
    }

    /// <summary>
    /// Hides every training prompt and stops the alternation, since UpdateTrainingTouch only moves
    /// on from LEFT or RIGHT.
    /// </summary>
    public void ClearTraining() {
        SetTrainingState(TRAINING_STATE.NONE);
    }

    // For player training
    private void SetTrainingState(TRAINING_STATE newState) {
        // Time in the state restarts on every change, including a change to the same state.
        trainingState = newState;
        trainingStateTime = 0;
        // At most one of the three prompts is shown; NONE hides all of them.
        switch(trainingState) {
            case TRAINING_STATE.LEFT:
                clickRightMessage.gameObject.SetActive(false);
                clickLeftMessage.gameObject.SetActive(true);
                clickBothMessage.gameObject.SetActive(false);
                break;
            case TRAINING_STATE.RIGHT:
                clickRightMessage.gameObject.SetActive(true);
                clickLeftMessage.gameObject.SetActive(false);
                clickBothMessage.gameObject.SetActive(false);
                break;
            case TRAINING_STATE.BOTH:
                clickRightMessage.gameObject.SetActive(false);
                clickLeftMessage.gameObject.SetActive(false);
                clickBothMessage.gameObject.SetActive(true);
                break;
            case TRAINING_STATE.NONE:
                clickRightMessage.gameObject.SetActive(false);
                clickLeftMessage.gameObject.SetActive(false);
                clickBothMessage.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Resets what a previous race left behind so the same panel can run again: win place, flash,
    /// roses, key letters and hoofs.
    /// </summary>
    public void PrepareForRace(int countStart) {
        inActiveUse = true;
        winText.SetActive(false);
        countdownText.SetActive(true);

        // The big player number is only shown in multiplayer.
        playerNumTextBIG.SetActive(!GameController.staticGC.singlePlayer);

        letterKeyLeft.SetActive(false);
        letterKeyRight.SetActive(false);

        silkFront.SetActive(true);
        silkBack.SetActive(true);

        // In case we start the race again
        hoofLeft.TurnOn();
        hoofRight.TurnOn();

        winPlace = -1;

        rosesObj.gameObject.SetActive(false);
        flashObj.gameObject.SetActive(false);
        flashAlpha = 1;

        // The current world position is taken as the camera-relative offset: at (2,-5) with the
        // camera at (10,20), Update places the panel at (12,15).
        posOffset = this.transform.position;        // Track the original position until camera moving solution
        // Depth is fixed at -1, or 9 when takeScreenShots is set.
        posOffset.z = -1;                           // Push us up front
        if (GameController.staticGC.takeScreenShots) {// ie kongregate takes ss of the game
            posOffset.z = posOffset.z + 10;          
        }

        // NeedsDarkHud gives 0.4 grey text, otherwise white; each material keeps its own alpha.
        bool usePlayerColor = true;
        usePlayerColor = !GameController.staticGC.NeedsDarkHud();

        if (usePlayerColor) {
            float lightness = 1;
            Material playerMat = playerNumTextBIG.GetComponent<Renderer>().material;
            playerMat.color = new Color(lightness,lightness,lightness,playerMat.color.a);

            Material textMat = countdownText.GetComponent<Renderer>().material;
            textMat.color = new Color(lightness,lightness,lightness,textMat.color.a);
        }
        else {
            float lightness = 0.4f;
            Material playerMat = playerNumTextBIG.GetComponent<Renderer>().material;
            playerMat.color = new Color(lightness,lightness,lightness,playerMat.color.a);

            Material textMat = countdownText.GetComponent<Renderer>().material;
            textMat.color = new Color(lightness,lightness,lightness,textMat.color.a);
        }
    }

	/// <summary>
	/// True for the listed editor and player platforms; StartRace uses it to decide whether the key
	/// letters are shown.
	/// </summary>
	public static bool IsDesktop () {
		if (Application.platform == RuntimePlatform.OSXEditor 
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.LinuxPlayer
            || Application.platform == RuntimePlatform.FlashPlayer 
            || Application.platform == RuntimePlatform.WP8Player) {
			return true;
		}
		
		return false;
	}

    /// <summary>
    /// The training flag is only honoured in multiplayer; in single player it is always false
    /// whatever is passed.
    /// </summary>
    public void StartRace(bool newIsTraining) {
        if (!GameController.staticGC.singlePlayer) {
            isTraining = newIsTraining;
        }
        else {
            isTraining = false;
        }

        // Training restarts the tap count and opens with the left prompt; otherwise all three
        // prompts are hidden.
        if (isTraining) {
            trainingTapCount = 0;
            SetTrainingState(TRAINING_STATE.LEFT);
        }
        else {
            clickRightMessage.gameObject.SetActive(false);
            clickLeftMessage.gameObject.SetActive(false);
            clickBothMessage.gameObject.SetActive(false);
        }

        playerNumTextBIG.SetActive(!GameController.staticGC.singlePlayer);

		// Key letters are only shown on platforms where IsDesktop is true.
		if (IsDesktop()) {
			letterKeyLeft.SetActive(true);				// Only for desktop
			letterKeyRight.SetActive(true);				// Only for desktop
		}

        countdownText.SetActive(false);

        silkFront.SetActive(true);
		silkBack.SetActive(true);

        hoofLeft.TurnOn();
        hoofRight.TurnOn();

        // The start message is shown only in single player; Update hides it once the current
        // player's race input has started.
        startMessage.SetActive(GameController.staticGC.singlePlayer);
    }

    /// <summary>
    /// Used for single player: shifts the panel by sidePos and resets the depth in posOffset;
    /// PrepareForRace later captures the shifted position as the offset.
    /// </summary>
    void SetupPosition(Vector2 sidePos) {
        this.gameObject.transform.position = this.gameObject.transform.position + new Vector3(sidePos.x, sidePos.y, this.gameObject.transform.position.z);
        posOffset.z = -1;                           // Push us up front
        if (GameController.staticGC.takeScreenShots) {// ie kongregate takes ss of the game
            posOffset.z = posOffset.z + 10;          
        }
    }

    /// <summary>
    /// Used for multiplayer with the per-player offsets from SetPlayerNum; the depth handling
    /// matches SetupPosition.
    /// </summary>
    void SideMove(Vector2 sidePos) {
        this.gameObject.transform.position = this.gameObject.transform.position + new Vector3(sidePos.x, sidePos.y, this.gameObject.transform.position.z);
        posOffset.z = -1;                           // Push us up front
        if (GameController.staticGC.takeScreenShots) {// ie kongregate takes ss of the game
            posOffset.z = posOffset.z + 10;          
        }
    }

    /// <summary>
    /// The same name goes to the main text, both dark backing texts and the horse.
    /// </summary>
    public void  SetHorseName() {
        horseNameText.GetComponent<TextMesh>().text = PickerMenu.GetHorseName(playerNum);
        horseNameTextBlack.GetComponent<TextMesh>().text = PickerMenu.GetHorseName(playerNum);
        horseNameTextBlack2.GetComponent<TextMesh>().text = PickerMenu.GetHorseName(playerNum);
        horsePlayer.horseName = PickerMenu.GetHorseName(playerNum);
    }

    // Sets the colors of the player silks and horse
    public void SetSilks() {
        // The front silk is rebuilt on every call from the object and color PickerMenu stores for
        // this player.
        inActiveUse = true;

        // New system: front and back + add color to silks?
        silkBack.gameObject.SetActive(true);
        silkFront.gameObject.SetActive(true);

        // Front is closer with a higher z-index
        silkBack.gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkBackColor(playerNum);
        // The old front silk is destroyed first so repeated calls do not pile up copies.
        if (silkFront != null) {
            Destroy(silkFront.gameObject);
            silkFront = null;
        }

        // The new front silk sits 0.01 nearer the camera than the back, with the back's scale and
        // parent.
        silkFront = GameObject.Instantiate(PickerMenu.GetSilkFrontObject(playerNum), silkBack.transform.position + new Vector3(0, 0, -0.01f), Quaternion.identity);
        silkFront.gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkFrontColor(playerNum);
        silkFront.transform.localScale = silkBack.transform.localScale;
        silkFront.gameObject.SetActive(true);
        silkFront.gameObject.transform.parent = silkBack.gameObject.transform.parent;

        // The horse covers take the same front and back colors as the panel silks.
        horsePlayer.coverFront.gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkFrontColor(playerNum);
        horsePlayer.coverBack.gameObject.GetComponent<Renderer>().material.color = PickerMenu.GetSilkBackColor(playerNum);

        float sum = horsePlayer.coverFront.gameObject.GetComponent<Renderer>().material.color.r + horsePlayer.coverFront.gameObject.GetComponent<Renderer>().material.color.g + horsePlayer.coverFront.gameObject.GetComponent<Renderer>().material.color.b;
    }

    /// <summary>
    /// Points both touch areas at the new horse's hoof arrows so they work with that horse.
    /// </summary>
    public void SetHorsePlayer(HorsePlayer newPlayer) {
        horsePlayer = newPlayer;
        hoofLeft.hoofArrow = newPlayer.hoofArrowLeft;
        hoofRight.hoofArrow = newPlayer.hoofArrowRight;
    }

    // ex: 0
    public void SetPlayerNum(int newPlayerNum) {
        inActiveUse = true;

        // Shown number is index plus one, so player 0 displays "1".
        playerNum = newPlayerNum;
        int shownPlayerNum = playerNum + 1;
        playerNumTextBIG.GetComponent<TextMesh>().text = ""+shownPlayerNum;
        // playerNum must be 0 to 3 to index the key arrays.
        keyLeft = keysLeft[playerNum];
        keyRight = keysRight[playerNum];
        letterKeyLeft.GetComponent<TextMesh>().text = ""+keyLeft.ToString();
        letterKeyRight.GetComponent<TextMesh>().text = ""+keyRight.ToString();

		// In single player the panel is moved by (0,-5) whatever the index.
		if (GameController.staticGC.singlePlayer) {
            SetupPosition(new Vector2(0, -5));
        }
        else {
            Vector2 playerOneMove;
            Vector2 playerTwoMove;
		    if (GameController.staticGC.iPhone5AspectRatio()) {
                playerOneMove = new Vector2( 0.3f, 0.3f); 
                playerTwoMove = new Vector2( 1.2f, 1.7f); 
        	} else {
                playerOneMove = new Vector2( -0.5f, 2.0f); 
                playerTwoMove = new Vector2( 2.0f, 3.5f); 
        	}		
        	
            // Offsets come from lerping between the two layouts by AspectRatioLerp: 0 gives
            // (0.3,0.3) and (1.2,1.7), 1 gives (-0.5,2) and (2,3.5), 0.5 gives (-0.1,1.15) for
            // player one; Mathf.Lerp clamps the factor to 0..1.
            float lerpVal = GameController.staticGC.AspectRatioLerp();
            if (GameController.DebugLog) {
                Debug.Log(" aspect ratio lerp "+lerpVal);
            }
            playerOneMove = new Vector3(Mathf.Lerp(0.3f, -0.5f, lerpVal), Mathf.Lerp(0.3f,  2.0f, lerpVal));
            playerTwoMove = new Vector3(Mathf.Lerp(1.2f,  2.0f, lerpVal), Mathf.Lerp(1.7f,  3.5f, lerpVal));
            // Players 2 and 3 mirror players 0 and 1 by negating the offset, e.g. (-0.3,-0.3) for
            // player 2 at lerp 0; any other index leaves the panel where it is.
            switch(playerNum) {
                case 0:
                    SideMove(playerOneMove);
                    break;
                case 1:
                    SideMove(playerTwoMove);
                    break;
                case 2:
                    SideMove(-playerOneMove);
                    break;
                case 3:
                    SideMove(-playerTwoMove);
                    break;
            }
        }

        // Name and silks are set last because both read the playerNum stored above.
        SetHorseName();
        SetSilks();
    }

    /// <summary>
    /// Places are zero-based; only first place switches the roses on.
    /// </summary>
    public void SetWinText(int newWinPlace) {
        switch(newWinPlace) {
            case 0:
                winText.GetComponent<TextMesh>().text = "1st Place";
                rosesObj.gameObject.SetActive(true);
                break;
            case 1:
                winText.GetComponent<TextMesh>().text = "2nd Place";
                break;
            case 2:
                winText.GetComponent<TextMesh>().text = "3rd Place";
                break;
            case 3:
                winText.GetComponent<TextMesh>().text = "4th Place";
                break;
            // Values other than 0 to 3 show "Bug" followed by the number.
            default:
                winText.GetComponent<TextMesh>().text = "Bug "+newWinPlace;
                break;
        }

        // Flash starts fully opaque and Update fades it from there.
        flashObj.gameObject.SetActive(true);
        flashAlpha = 1;
        flashObj.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, flashAlpha);

        // Roses start at alpha 2 so the fade takes a while to drop under 1: at 1% per frame toward
        // 0.3 that is about 88 frames.
        roseAlpha = 2;
        rosesObj.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, roseAlpha);

        // Both hoofs are turned off so no more input reaches the horse after the finish.
        hoofLeft.TurnOff();
        hoofRight.TurnOff();
    }

    /// <summary>
    /// Returns true and shows the result only for the first place given since the last reset; later
    /// calls return false and change nothing.
    /// </summary>
    public bool SetWinPlace(int newWinPlace) {
        if (winPlace == -1) {
            winPlace = newWinPlace;
            SetWinText(winPlace);
            winText.SetActive(true);
            // The hoof components are disabled and key letters and silks hidden, leaving the place
            // text, flash and roses.
            hoofLeft.enabled = false;
            hoofRight.enabled = false;
            letterKeyLeft.SetActive(false);
            letterKeyRight.SetActive(false);
            silkFront.SetActive(false);
            silkBack.SetActive(false);
            return true;
        }

        return false;
    }

    void Update () {
        // Note: hoofs are turned off after reaching a certain y in HorsePlayer.cs
    
        if (hoofLeft.gameObject.activeSelf) {        // Don't do it again if we already won. Should speed things up also

            // Cooldown runs first; only when it has reached 0 does the tap window count down, and
            // when the window runs out the tap count clears and the threshold goes back to 5.
            if (GameController.staticGC.singlePlayer) {
                if (whipcrackCoolTimer > 0) {
                    whipcrackCoolTimer -= Time.deltaTime;
                }
                else {
                    if (whipcrackTapTime > 0) {
                        whipcrackTapTime -= Time.deltaTime;
                        if (whipcrackTapTime <= 0) {
                            whipcrackTapCount = 0;
                            whipcrackTapCountMax = whipcrackTapCountMaxStart;
                            WhipcrackReset();
                        }
                    }
                }
            }

            if (GameController.staticGC.singlePlayer) {
                // Hides the start message once the current player has begun race input; skipped
                // while GetCurrentPlayer is null.
                if (startMessage.gameObject.activeSelf && GameController.staticGC.GetCurrentPlayer() != null && GameController.staticGC.GetCurrentPlayer().raceInputStarted) {
                    startMessage.SetActive(false);
                }
            }

            // Keeps the panel fixed on screen by following camera2D in x and y.
            if (inActiveUse) {
                this.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x+posOffset.x, GameController.staticGC.camera2D.transform.position.y+posOffset.y, posOffset.z);
            }

            // Keyboard controls
            if (Input.GetKeyDown(keyLeft)) {
                hoofLeft.Touched();
                hoofLeft.SetTouchDown(-1);
                GameController.keyboardInput = true;
            } else if (Input.GetKeyUp(keyLeft)) {
                hoofLeft.SetTouchUp(-1);
            }

            if (Input.GetKeyDown(keyRight)) {
                hoofRight.Touched();
                hoofRight.SetTouchDown(-1);
                GameController.keyboardInput = true;
            } else if (Input.GetKeyUp(keyRight)) {
                hoofRight.SetTouchUp(-1);
            }

        }

        // Fades keep running after a finish even when the hoof block above is skipped.
        if (winPlace != -1) {
            // Per-frame fade of 2% toward 0, so 1, 0.98, 0.9604 and so on; the speed follows the
            // frame rate.
            flashAlpha = Mathf.Lerp(flashAlpha, 0, 0.02f);
            flashObj.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, flashAlpha);

            roseAlpha = Mathf.Lerp(roseAlpha, roseAlphaFinish, 0.01f);       
            rosesObj.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, roseAlpha);
        }
    }

    public void SetCountdownText(int newCount) {
        countdownText.GetComponent<TextMesh>().text = ""+newCount;
    }

    /// <summary>
    /// Sum of the touch counts of both hoofs.
    /// </summary>
    public int TouchedCount() {
        return hoofLeft.TouchedCount() + hoofRight.TouchedCount();
    }

    // Should prompt a tutorial for new players include a window in the race track?
    private void UpdateTrainingTouch(bool leftTouched) {// Or right-touched which is false
        if (isTraining) {
            trainingTapCount++;

            // Count checks come before the alternation, so taps four and five switch the prompt
            // whichever hoof is used.
            if (trainingTapCount == (trainingTapCountMax-1)) {
                SetTrainingState(TRAINING_STATE.BOTH);
            }
            else if (trainingTapCount >= trainingTapCountMax) {
                SetTrainingState(TRAINING_STATE.NONE);
            }
            else {
                trainingStateTime += Time.deltaTime;

                // A tap on the hoof not being asked for leaves the prompt unchanged.
                switch(trainingState) {
                    case TRAINING_STATE.LEFT:
                        if (leftTouched) {
                            SetTrainingState(TRAINING_STATE.RIGHT);
                        }
                        break;
                    case TRAINING_STATE.RIGHT:
                        if (!leftTouched) {
                            SetTrainingState(TRAINING_STATE.LEFT);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Clears only the tap count; threshold, window and cooldown stay as they are.
    /// </summary>
    public void WhipcrackReset() {
        whipcrackTapCount = 0;
    }
    
    // Only for single player
    void CheckForNewWhipcrack() {
        // Nothing happens during cooldown or while finishLineCreeper.PlayerKeepsRank is true, not
        // even opening the window.
        if (whipcrackCoolTimer <= 0 && !GameController.staticGC.finishLineCreeper.PlayerKeepsRank()) {
            if (whipcrackTapTime>0) {
                whipcrackTapCount++;
                if (whipcrackTapCount >= whipcrackTapCountMax) {
                    GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioWhip);
                    whipcrackTapCountMax = Random.Range(whipcrackTapCountResetMin,whipcrackTapCountResetMax);
                    whipcrackTapCount = 0;

                    whipcrackCoolCount++;
                    // Every fifth crack starts a 3-second cooldown and restarts this count.
                    if (whipcrackCoolCount >= whipcrackCoolCountMax) {
                        whipcrackCoolCount = 0;
                        whipcrackCoolTimer = whipcrackCoolTimeMax;
                    }
                }
            }
            // Each eligible tap refreshes the window, so taps less than 0.3 s apart keep it open.
            whipcrackTapTime = whipcrackTapTimeMax;
        }
    }

    /// <summary>
    /// Hands the blast to the current race track's ExplodeObjs with the given centre and radius.
    /// </summary>
    public void DestroyObjectsAround(Vector3 newPos, float explodeRadius) {
        GameController.staticGC.RaceTrackCurrent().ExplodeObjs(newPos, explodeRadius);
    }

    /// <summary>
    /// Plays one explosion sound, spawns two small explosions near the hoof, then clears track
    /// objects within 3 units.
    /// </summary>
    public void StompExplode(Vector3 stompPos) {
        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion);

        float spawnMax = 0.2f;

        for (int spawnCount = 0; spawnCount < 2; spawnCount++) {
            // Each explosion is jittered by up to 0.2 in x and y; the jitter is also passed to
            // FxSpawnHelp as startDir.
            Vector3 startVariance = new Vector3(Random.Range(-spawnMax,spawnMax),Random.Range(-spawnMax,spawnMax),0);// small variance
            Vector3 spawnPos = startVariance + stompPos;

            // The half-speed setting is applied for this spawn only and set back to 1 afterwards,
            // so other spawns keep full speed.
            FxSpawnHelp.staticThis.explodeSpeedMod = 0.5f;          // Smaller explosion
            FxSpawnHelp.staticThis.startDir = startVariance;

            FxContainer.staticThis.explosionList.Spawn(spawnPos);

            FxSpawnHelp.staticThis.explodeSpeedMod = 1;
        }
        float stompDistance = 3;
        DestroyObjectsAround(stompPos, stompDistance);
    }

    // Called by this.hoofLeft or this.hoofRight
    public void HoofTouched(HOOF_TOUCH hoofIndex) {
        // Touches are ignored while this panel's object is inactive; whip crack checks only happen
        // while the race is running.
        if (this.gameObject.activeSelf) {
            if (GameController.staticGC.RaceRunning()) {
                CheckForNewWhipcrack();
            }

            // Stomp explosions start at the front hoof's position moved 0.69 in z.
            float stompOffset = 0.69f;

            // Each hoof updates training, pushes the horse on its side and, while the stomp power
            // is active, explodes at that side's front hoof.
            if (hoofIndex == HOOF_TOUCH.LEFT) {
                UpdateTrainingTouch(true);  
                horsePlayer.AddHoofForceLeft();
                if (horsePlayer.StompPowerActive()) {
                    Vector3 startHoof = horsePlayer.hoofFrontLeft.transform.position;
                    startHoof.z = startHoof.z + stompOffset;
                    StompExplode(startHoof);
                }
            }
            if (hoofIndex == HOOF_TOUCH.RIGHT) {
                UpdateTrainingTouch(false);
                horsePlayer.AddHoofForceRight();
                if (horsePlayer.StompPowerActive()) {
                    Vector3 startHoof = horsePlayer.hoofFrontRight.transform.position;
                    startHoof.z = startHoof.z + stompOffset;
                    StompExplode(startHoof);
                }
            }
        }
    }
}
