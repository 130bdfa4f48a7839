/*
 * Drives a button that fetches and plays a Unity ad through a small state machine, then reports
 * completion to its parent menu. GetAd claims the shared lastUsedButton slot and starts polling
 * AdThing for a ready ad. Update advances the state each frame: ready leads to showing, showing
 * leads to finished, and a timeout leads to the no-ad path. SetVideoState resets both timers on
 * every change, so each timeout counts from entry into the current state. SetRoseCount clamps the
 * reward and shows matching extra rose icons.
 */
using UnityEngine;

public class VideoButtonBase : ButtonBase {
	/// <summary>
	/// SetRoseCount shows one fewer of these than the clamped count, so five slots cover the
	/// maximum of 6.
	/// </summary>
	public GameObject[] extraRoses = new GameObject[5];
	public TextMesh textVideoMessage;
	public GameObject extraArtObj;
	public ButtonBase parentButton;
	public int trackIndex;
    public int roseCountGiven = 1;

	/// <summary>
	/// Shared across all video buttons so only one fetches at a time; it is cleared on AD_FINISHED,
	/// or by TurnOn on the button that holds it.
	/// </summary>
	public static VideoButtonBase lastUsedButton;

	private const string getRoseStr = "GET";
	private const string unlockStr = "UNLOCK";
	private const string gettingAdStr = "Getting Ad";
	private const string noAdStr = "No Ad :(";
	private const string noAdUnlockingStr = "Unlocking..";

	public enum VIDEO_STATE {
		NONE,
		GETTING_UNITY_AD,
		GETTING_ADMOB,
		SHOWING_UNITY_AD,
		SHOWING_ADMOB,
		AD_FINISHED,
        NO_VIDEO,
        NO_VIDEO_UNLOCKING,
	}
	
	private VIDEO_STATE videoState;
	private float videoStateTimer;
	private float adCheckSubTimer;
	
	/// <summary>
	/// Readiness polling interval and the overall wait before giving up, both in seconds.
	/// </summary>
	private static float recheckAdReadyTime = 0.5f;
	private static float totalCheckAdTime = 5f;
    private static int roseExtraDist = 500;

	/// <summary>
	/// Zeroing both timers here is what makes every duration check in Update relative to the moment
	/// the state was entered.
	/// </summary>
	private void SetVideoState(VIDEO_STATE newState) {
		videoState = newState;
		videoStateTimer = 0;
		adCheckSubTimer = 0;
		switch (videoState) {
		case VIDEO_STATE.NONE :
			textVideoMessage.text = "";
			textVideoMessage.gameObject.SetActive(false);
			extraArtObj.gameObject.SetActive(true);
			break;
		case VIDEO_STATE.GETTING_UNITY_AD :
			extraArtObj.gameObject.SetActive(false);
			textVideoMessage.gameObject.SetActive(true);
			textVideoMessage.text = gettingAdStr;
			break;
        case VIDEO_STATE.NO_VIDEO:
            extraArtObj.gameObject.SetActive(false);
            textVideoMessage.gameObject.SetActive(true);
            textVideoMessage.text = noAdStr;
            break;
        case VIDEO_STATE.NO_VIDEO_UNLOCKING:
            extraArtObj.gameObject.SetActive(false);
            // In single player no text is changed, so the message set by NO_VIDEO stays visible.
            if (!GameController.staticGC.singlePlayer) {
                textVideoMessage.gameObject.SetActive(true);
                textVideoMessage.text = noAdUnlockingStr;
            }
            break;
		case VIDEO_STATE.SHOWING_UNITY_AD :
			textVideoMessage.gameObject.SetActive(false);
			// Called once, on entering the state; Update then only watches for the ad to end.
			AdThing.staticThis.UnityAdShow();
			break;
		case VIDEO_STATE.AD_FINISHED :
			// Notifies the menu and frees the shared slot; the button itself is hidden on the next
			// Update.
			parentMenu.AdFinished();
			lastUsedButton = null;
			break;
		}
	}
	
	public void TurnOn() {
		if (lastUsedButton == this) {
			lastUsedButton = null;
		}
		this.gameObject.SetActive(true);
		extraArtObj.gameObject.SetActive(true);
		SetVideoState(VIDEO_STATE.NONE);
	}

	public int CalcRoseExtras() {
        // Integer division gives one rose plus one per full 500 of the last run distance, e.g.
        // 1234 gives 1 + 2 = 3.
        int roses = 1 + (int)GameController.staticGC.raceRunDistLast / roseExtraDist;
        return roses;
	}

    public void SetRoseCount(int newCount) {
		// Clamped to 1..6. For 4, newCount becomes 3 after the decrement, so extraRoses 0–2 are
		// shown and 3–4 are hidden.
		if (newCount < 1) {
            newCount = 1;
        }
        else if (newCount > 6) {
            newCount = 6;
        }
        roseCountGiven = newCount;
        newCount--;
        for (int o = 0; o < extraRoses.Length; o++) {
			if (newCount > 0) {
				extraRoses[o].gameObject.SetActive(true);
			}
			else {
				extraRoses[o].gameObject.SetActive(false);
			}
            newCount--;
        }
	}
	
	public void GetAd() {
		// Proceeds only when no other button holds the slot, or the holder has been hidden;
		// otherwise the call does nothing.
		if ((lastUsedButton == null) || (lastUsedButton.gameObject.activeSelf == false)) {
			if (GameController.DebugLog) {
				Debug.Log(this.name + " GetAd");
			}
			lastUsedButton = this;
			SetVideoState(VIDEO_STATE.GETTING_UNITY_AD);
			// Starting at the recheck time makes the first Update check at once. The sub-timer is
			// only reset on a state change, so from then on readiness is checked every frame.
			adCheckSubTimer = recheckAdReadyTime;
		}
	}
	
	public override void Start () {
		base.Start();
	}
    public bool VideoCantShow() {
        return videoState == VIDEO_STATE.NO_VIDEO_UNLOCKING;
    }

	public override void Update () {
		base.Update();
		videoStateTimer += Time.deltaTime;
		switch (videoState) {
		case VIDEO_STATE.GETTING_UNITY_AD :
			adCheckSubTimer += Time.deltaTime;
			if (adCheckSubTimer >= recheckAdReadyTime) {
				if (AdThing.staticThis.UnityAdIsReady()) {
					SetVideoState(VIDEO_STATE.SHOWING_UNITY_AD);
				}
			}
			// If the check above just switched state, the timer was reset to zero, so this timeout
			// can't override it.
			if (videoStateTimer >= totalCheckAdTime) {
				SetVideoState(VIDEO_STATE.NO_VIDEO);
			}
			break;
		case VIDEO_STATE.SHOWING_UNITY_AD :
			// A one-second grace period lets the ad start before AdIsShowing is trusted.
			if (videoStateTimer > 1f) {
				if (AdThing.staticThis.AdIsShowing() == false) {
					SetVideoState(VIDEO_STATE.AD_FINISHED);
				}
			}
			break;
        case VIDEO_STATE.NO_VIDEO :
            // No-ad path: "No Ad" shows for 1.5 s, then the unlocking stage lasts another 1.5 s.
            if (videoStateTimer > 1.5f) {
                SetVideoState(VIDEO_STATE.NO_VIDEO_UNLOCKING);
            }
            break;
        case VIDEO_STATE.NO_VIDEO_UNLOCKING :
            if (videoStateTimer > 1.5f) {
                if (!GameController.staticGC.singlePlayer) {
                    SetVideoState(VIDEO_STATE.AD_FINISHED);
                }
                else {
                    // Single player hides the button without calling AdFinished and leaves
                    // lastUsedButton set; GetAd still accepts another button because this one is
                    // now inactive.
                    this.gameObject.SetActive(false);
                    SetVideoState(VIDEO_STATE.NONE);
                }
            }
            break;
        case VIDEO_STATE.AD_FINISHED :
			this.gameObject.SetActive(false);
			SetVideoState(VIDEO_STATE.NONE);
			break;
		}
	}

}
