/*
 * Menu for buying the unlock-all-tracks purchase. Pressing the buy button starts the purchase
 * through Purchaser and swaps in a waiting indicator. The store then calls back PurchaseComplete,
 * PurchaseFailed, PurchaseCancelled or PurchaseRestored. If no answer comes within 45 seconds, a
 * no-network notice shows for 4 seconds before the buy button returns. The static
 * purchasedUnlockAll flag holds the unlocked result, and staticThis lets callback code reach the
 * menu.
 */
using UnityEngine;

public class UnlockAllTracksMenu : MenuBase {
	public ButtonBase iapButtonBuy;
	public GameObject payGroup;
	public GameObject unlockedAllGroup;

	public GameObject waitingButtonObj;
	public GameObject noNetworkObj;
	public GameObject buyButtonObj;
	
	bool purchaseStarted;

	/// <summary>
	/// Seconds spent in PURCHASE_WAIT before assuming the store is unreachable.
	/// </summary>
	static float purchaseTimerWaitMax = 45;
	static float noNetworkTime = 4f;

	public static bool purchasedUnlockAll;
	public static UnlockAllTracksMenu staticThis;


	public override void Start() {
		base.Start();
		staticThis = this;
	}

	/// <summary>
	/// A restore unlocks the tracks but leaves the pay and unlocked groups as they are, unlike
	/// PurchaseComplete.
	/// </summary>
	public void PurchaseRestored() {
		UnlockAllTracks();
		purchaseStarted = false;
		if (GameController.DebugLog) {
			Debug.Log(name + " PurchaseRestored");
		}
	}

	public void PurchaseCancelled() {
		purchaseStarted = false;
		CheckTurnOnBuyButton();
		if (GameController.DebugLog) {
			Debug.Log(name + " PurchaseCancelled");
		}
	}

	public void PurchaseFailed() {
		purchaseStarted = false;
		CheckTurnOnBuyButton();
		if (GameController.DebugLog) {
			Debug.Log(name + " PurchaseFailed");
		}
	}

	/// <summary>
	/// Resets the panel to its buyable look: only the buy button is visible, and the state is
	/// ACTIVE.
	/// </summary>
	private void CheckTurnOnBuyButton() {
		buyButtonObj.gameObject.SetActive(true);
		waitingButtonObj.gameObject.SetActive(false);
		noNetworkObj.gameObject.SetActive(false);
		SetState(STATE.ACTIVE);
	}

	private void TurnOnWaiting() {
		// The guard stops repeated presses from resetting the waiting state and its timer.
		if (currentState != STATE.PURCHASE_WAIT) {
			SetState(STATE.PURCHASE_WAIT);
			waitingButtonObj.gameObject.SetActive(true);
			buyButtonObj.gameObject.SetActive(false);
			noNetworkObj.gameObject.SetActive(false);
		}
	}

	private void TurnOnNoNetwork() {
		waitingButtonObj.gameObject.SetActive(false);
		buyButtonObj.gameObject.SetActive(false);
		noNetworkObj.gameObject.SetActive(true);
		SetState(STATE.NO_NETWORK);
	}

	public void PurchaseComplete() {
		payGroup.gameObject.SetActive(false);
		unlockedAllGroup.gameObject.SetActive(true);
		UnlockAllTracks();
		purchaseStarted = false;
		if (GameController.DebugLog) {
			Debug.Log(name + " PurchaseComplete");
		}
	}

	public void UnlockAllTracks() {
		purchasedUnlockAll = true;
		if (GameController.DebugLog) {
			Debug.Log(name + " UnlockAllTracks");
		}
	}

	public override void TurnOn() {
		base.TurnOn();
		payGroup.gameObject.SetActive(true);
		CheckTurnOnBuyButton();
		unlockedAllGroup.gameObject.SetActive(false);
	}

	public override void Update() {
		base.Update();

		// This timer feeds both timeouts: PURCHASE_WAIT moves to NO_NETWORK after 45 s, and
		// NO_NETWORK moves back to ACTIVE after 4 s.
		currentStateTime += Time.deltaTime;

		switch (currentState) {
		case STATE.PURCHASE_WAIT:
			if (currentStateTime > purchaseTimerWaitMax) {
				TurnOnNoNetwork();
			}
			break;
		case STATE.NO_NETWORK:
			if (currentStateTime > noNetworkTime) {
				CheckTurnOnBuyButton();
			}

			break;
		default:
			break;
		}


	}

	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown) {
		base.ProcessButtonDown(buttonIndex,buttonDown);
		if (GameController.DebugLog) {
			Debug.Log(name+"process button down "+buttonIndex + " purchaseStarted " + purchaseStarted);
		}
		switch (buttonIndex) {
		case ButtonBase.BUTTONS.BUY_PARTY_MODE:
			try {
				Purchaser.staticThis.BuyPartyMode();
				// Runs only if BuyPartyMode returns without throwing. If a UnityException is
				// thrown, the waiting indicator is never shown.
				TurnOnWaiting();
			}
			catch (UnityEngine.UnityException) {
				purchaseStarted = false;
			}

			return true;
		default:
			return false;
		}
	}
}
