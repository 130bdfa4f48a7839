/*
 * Gold rose shop that sells four rose packs and ad removal through the Purchaser. A buy press
 * records which button started it, switches to the waiting view and calls the matching Purchaser
 * method. The Purchaser reports back through PurchaseComplete, PurchaseCancelled, PurchaseFailed
 * or PurchaseRestored, and PurchaseComplete grants the item by the recorded button. The static
 * members are shared with other menus: ResumeMenuAds reads and sets removeTVAds and clears
 * roseShopActive, and RedeemMenu reaches RemoveTVAdsStart through staticThis, which is set in
 * Start. Update runs the same timer states as the pause variant, but on scaled time, and it also
 * reveals the pay group after half a second.
 */
using UnityEngine;
using UnityEngine.Purchasing;



public class RoseShopMenu : MenuBase
{
	public GameObject payGroup;
	public GameObject waitingButtonObj;
	public GameObject noNetworkObj;
	public GameObject buyButtonGroup;

	static float purchaseTimerWaitMax = 45;
	static float noNetworkTime = 4;
	bool purchaseStarted;

	public static bool removeTVAds=false;
	/// <summary>
	/// Gold roses per pack, in the order bunch, bouquet, vase, garland. PurchaseComplete indexes
	/// this by button value minus the bunch value, so those four enum values must be consecutive
	/// and in that order.
	/// </summary>
	public static int[] roseCounts={20,42,64,88};

	public static bool roseShopActive=false;

	/// <summary>
	/// Starts at -1, which matches no case in PurchaseComplete, so a completion before any press
	/// grants nothing.
	/// </summary>
	int  purchaseButtonIndex= -1;

	public GameObject removeTVButton;
	public GameObject noAdsMessage;

	public static RoseShopMenu staticThis;

	public override void Start ()
	{
		base.Start ();
		staticThis = this;
	}
	
	public void PurchaseCancelled ()
	{
		// Cancel and failure both go straight back to the buy view without granting anything.
		purchaseStarted = false;
		// Reset all purchase buttons
		CheckTurnOnBuyButton ();
		if (GameController.DebugLog)
			Debug.Log (name + " PurchaseCancelled" + purchaseButtonIndex);
	}
	
	public void PurchaseFailed ()
	{
		purchaseStarted = false;
		// Reset all purchase buttons
		CheckTurnOnBuyButton ();
		if (GameController.DebugLog)
			Debug.Log (name + " PurchaseFailed" + purchaseButtonIndex);
	}
	
	void CheckTurnOnBuyButton ()
	{
		buyButtonGroup.gameObject.SetActive (true);
		waitingButtonObj.gameObject.SetActive (false);
		noNetworkObj.gameObject.SetActive (false);
		SetState (STATE.ACTIVE);
	}

	void TurnOnWaiting ()
	{
		if (currentState != STATE.PURCHASE_WAIT) {
			SetState (STATE.PURCHASE_WAIT);
			waitingButtonObj.gameObject.SetActive (true);
			buyButtonGroup.gameObject.SetActive (false);
			noNetworkObj.gameObject.SetActive (false);
		}
	}
	
	void TurnOnNoNetwork ()
	{
		waitingButtonObj.gameObject.SetActive (false);
		buyButtonGroup.gameObject.SetActive (false);
		noNetworkObj.gameObject.SetActive (true);
		SetState (STATE.NO_NETWORK);
	}
	
	void PurchasedGoldRosesComplete (int roseCount)
	{
	
		GameController.staticGC.AddGoldRoseCollect (roseCount);
		// Saves right away, so bought roses are kept in the saved progress.
		GameController.staticGC.SaveGameProgress ();
	}

	public void RemoveTVAdsStart ()
	{
		removeTVAds = true;
		removeTVButton.SetActive (false);
		noAdsMessage.gameObject.SetActive(true);
	}
	
	public void PurchaseRestored ()
	{
		// Restore covers only ad removal and leaves the current view state as it is.
		RemoveTVAdsStart ();
		purchaseStarted = false;
		if (GameController.DebugLog)
			Debug.Log (name + " PurchaseRestored");
	}

	public void PurchaseComplete ()
	{
		payGroup.gameObject.SetActive (false);
		// With consecutive enum values, the vase button gives index vase minus bunch, which is 2,
		// so the player gets 64 roses.
		int purchaseButtonIndexOffset = (int)ButtonBase.BUTTONS.PURCHASE_ROSE_BUNCH;

		switch (purchaseButtonIndex) {
		case (int)ButtonBase.BUTTONS.PURCHASE_ROSE_BUNCH:
		{
			PurchasedGoldRosesComplete (roseCounts [purchaseButtonIndex - purchaseButtonIndexOffset]);
			break;
		}
		case (int)ButtonBase.BUTTONS.PURCHASE_ROSE_BOUQUET:
		{
			PurchasedGoldRosesComplete (roseCounts [purchaseButtonIndex - purchaseButtonIndexOffset]);
			break;
		}
		case (int)ButtonBase.BUTTONS.PURCHASE_ROSE_VASE:
		{
			PurchasedGoldRosesComplete (roseCounts [purchaseButtonIndex - purchaseButtonIndexOffset]);
			break;
		}
		case (int)ButtonBase.BUTTONS.PURCHASE_ROSE_GARLAND:
		{
			PurchasedGoldRosesComplete (roseCounts [purchaseButtonIndex - purchaseButtonIndexOffset]);
			break;
		}
		case (int)ButtonBase.BUTTONS.PURCHASE_REMOVE_ADS:
		{
			RemoveTVAdsStart ();
			break;
		}

		}

		purchaseStarted = false;
		if (GameController.DebugLog)
			Debug.Log (name + " PurchaseComplete " + purchaseButtonIndex);
		CheckTurnOnBuyButton ();
	}
	

	
	public override void TurnOn ()
	{
		// Marks the shop as the open purchase screen; ResumeMenuAds clears this flag when it
		// opens.
		roseShopActive = true;

		// Ownership is checked before the button setup below reads removeTVAds.
		Purchaser.staticThis.CheckOwnsRemoveTVAds ();
		base.TurnOn ();
		payGroup.gameObject.SetActive (false);


		removeTVButton.gameObject.SetActive (true);
		noAdsMessage.gameObject.SetActive (false);
		if (removeTVAds == true) {
			removeTVButton.gameObject.SetActive (false);
			noAdsMessage.gameObject.SetActive (true);
		}
	}
	
	public override void Update ()
	{
		base.Update ();
		
		float oldStateTime = currentStateTime;
		// Uses scaled delta time, so these timers stop advancing while the time scale is 0.
		currentStateTime += Time.deltaTime;
		switch (currentState) {
			
		case STATE.ACTIVE:
		{
			float waitA = 0.5f;
			// time before we turn on picture to player
			if (oldStateTime < waitA && currentStateTime >= waitA) {
				// Runs only on the frame the timer crosses 0.5, revealing the pay group and the
				// buy buttons together.
				payGroup.gameObject.SetActive (true);
				CheckTurnOnBuyButton ();
			}
			break;
		}
		case STATE.PURCHASE_WAIT:
		{
			// If no Purchaser callback arrives before the timer passes 45, the no-network object
			// is shown; NO_NETWORK then returns to the buy view once its timer passes 4.
			if (currentStateTime > purchaseTimerWaitMax) {
				TurnOnNoNetwork ();
			}
			break;
		}
		case STATE.NO_NETWORK:
		{
			if (currentStateTime > noNetworkTime) {
				CheckTurnOnBuyButton ();
			}
			break;
		}
			
		}
	}
	
	
	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		// The base result is discarded; only the purchase buttons below report the press as
		// handled.
		base.ProcessButtonDown (buttonIndex, buttonDown);
		if (GameController.DebugLog) {
			Debug.Log (name + "process button down " + buttonIndex + " purchaseStarted " + purchaseStarted);
		}
		switch (buttonIndex) {
			
		case ButtonBase.BUTTONS.PURCHASE_ROSE_BUNCH:
		{
			purchaseButtonIndex = (int)ButtonBase.BUTTONS.PURCHASE_ROSE_BUNCH;
			// If the purchase call throws a UnityException, it is swallowed and the waiting view
			// stays up until the 45 second timeout.
			try {
				
				TurnOnWaiting ();
				Purchaser.staticThis.BuyRoseBunch ();
			} catch (UnityException) {
				purchaseStarted = false;
			}
			return true;
		}
			
		case ButtonBase.BUTTONS.PURCHASE_ROSE_BOUQUET:
		{
			purchaseButtonIndex = (int)ButtonBase.BUTTONS.PURCHASE_ROSE_BOUQUET;
			try {
				
				TurnOnWaiting ();
				Purchaser.staticThis.BuyRoseBouquet ();
			} catch (UnityException) {
				purchaseStarted = false;
			}
			return true;
		}
		case ButtonBase.BUTTONS.PURCHASE_ROSE_VASE:
		{
			purchaseButtonIndex = (int)ButtonBase.BUTTONS.PURCHASE_ROSE_VASE;
			try {
				
				TurnOnWaiting ();
				Purchaser.staticThis.BuyRoseVase ();
			} catch (UnityException) {
				purchaseStarted = false;
			}
			return true;
		}
		case ButtonBase.BUTTONS.PURCHASE_ROSE_GARLAND:
		{
			purchaseButtonIndex = (int)ButtonBase.BUTTONS.PURCHASE_ROSE_GARLAND;
			try {
				
				TurnOnWaiting ();
				Purchaser.staticThis.BuyRoseGarland ();
			} catch (UnityException) {
				purchaseStarted = false;
			}
			return true;
		}
		case ButtonBase.BUTTONS.PURCHASE_REMOVE_ADS:
		{
			purchaseButtonIndex = (int)ButtonBase.BUTTONS.PURCHASE_REMOVE_ADS;
			try {
				
				TurnOnWaiting ();
				// Skips the purchase when ads are already owned, though the view still waits for a
				// callback or the timeout.
				if (Purchaser.staticThis.OwnsRemoveTVAds () == false)
					Purchaser.staticThis.BuyRemoveTVAds ();
			} catch (UnityException) {
				purchaseStarted = false;
			}
			return true;
		}

		}
		return false;
	}
	
	
	
}
