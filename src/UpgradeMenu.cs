/*
 * Upgrade shop menu. Start clones one closed row per upgrade type. Choosing a row opens the shared
 * UpgradeGroupOpen panel for that index and spreads the rows apart around it. Buying spends gold
 * roses at a cost looked up from the upgrade's current level, raises that level in
 * GameController.upgradeAmounts and saves progress. Row positions and meters are recomputed from
 * the camera position by ProcessMeters whenever the menu opens or the selection or levels change.
 */
using UnityEngine;

public class UpgradeMenu : MenuBase {
	public UpgradeGroupOpen groupOpen;
	public GameObject groupEmpty;
	UpgradeGroupClosed[] groupClosedArray = new UpgradeGroupClosed[(int)UpgradeGroupBase.UPGRADE_TYPE.MAX];
	public UpgradeGroupClosed groupClosedCopy;
	public BankShowObj bankShowObjGold;

	int upgradeIndex;

	/// <summary>
	/// Cost to buy the next level, indexed by the current level. A level-3 upgrade costs 3 to reach
	/// level 4. There are 10 entries, one for each level below UpgradeMeter.upgradeMax.
	/// </summary>
	int[] upgradeCosts = {1,1,2,3,5,8,13,21,34,55};

	public override void Start () {
		base.Start();

		for (int i = 0; i < groupClosedArray.Length; i++) {
			// Initial spread of rows 2 units apart, from -5 to +3. ProcessMeters replaces these
			// targets when the menu is turned on.
			Vector3 objTpos = transform.position +new Vector3(0,2*i-5,0);
			groupClosedArray[i] = Instantiate(groupClosedCopy,objTpos,Quaternion.identity);
			groupClosedArray[i].SetParentMenu(this);
			groupClosedArray[i].transform.parent = transform;
			groupClosedArray[i].SetGroupIndex(i);
			groupClosedArray[i].SetUpgradeMenu(this);
			groupClosedArray[i].targetPos =objTpos;
		}

		groupOpen.TurnOff();
		groupOpen.SetUpgradeMenu(this);
		groupEmpty.gameObject.SetActive(true);
	}

	public override void TurnOn () {
		base.TurnOn();
		groupEmpty.gameObject.SetActive(true);
		groupOpen.gameObject.SetActive(false);
		// -1 means no row is open, so every row falls into the i > upgradeIndex case.
		upgradeIndex = -1;
		ProcessMeters();

		bankShowObjGold.SnapTo();
	}

	void ProcessMeters () {
		float smallOpen= 1.55f;

		for (int i = 0; i < groupClosedArray.Length; i++) {
			// Rows stack 1.55 apart starting 3 above the camera. Rows above the open one shift up
			// 2 and rows below shift down 2, leaving room for the panel. With upgradeIndex 2, row
			// 0 lands at camY+5, row 2 at camY-0.1 and row 4 at camY-5.2.
			Vector3 targetPos = new Vector3(GameController.staticGC.camera2D.transform.position.x,GameController.staticGC.camera2D.transform.position.y-smallOpen*i+3f,-8);
			if (i < upgradeIndex) {
				targetPos.y += 2;
			}
			else if (i > upgradeIndex) {
				targetPos.y -= 2;
			}
			groupClosedArray[i].TurnOnMeter(GameController.upgradeAmounts[i]);
			groupClosedArray[i].targetPos = targetPos;
		}
		
		if (upgradeIndex > -1) {
			// The open panel covers the selected row's slot.
			groupOpen.transform.position = groupClosedArray[upgradeIndex].targetPos;
		}

		Vector3 emptyTargetPos = new Vector3(GameController.staticGC.camera2D.transform.position.x,GameController.staticGC.camera2D.transform.position.y+6f,-8);
		groupEmpty.transform.position = emptyTargetPos;
	}

	/// <summary>
	/// This only ever disables the button. It relies on GroupOpenSelected having set it available
	/// first. At maximum level it shows the maxed state. Otherwise it sets the next cost and
	/// disables the button if the gold rose total is short.
	/// </summary>
	void CheckBuyButtonAvailable(int newUpgradeIndex) {
		if (GameController.upgradeAmounts[newUpgradeIndex] >= UpgradeMeter.upgradeMax) {
			groupOpen.buyButton.SetAvailable(false);
			groupOpen.SetMaxed();
		}
		else {
			groupOpen.buyButton.SetCost(upgradeCosts[GameController.upgradeAmounts[newUpgradeIndex]]);
			if (GameController.staticGC.GetGoldRoseCountTotal() < groupOpen.buyButton.GetCost()) {
				groupOpen.buyButton.SetAvailable(false);
			}
		}
	}

	public void GroupOpenSelected(int newUpgradeIndex) {
		upgradeIndex = newUpgradeIndex;
		groupEmpty.gameObject.SetActive(false);
		groupOpen.buyButton.SetAvailable(true);
		CheckBuyButtonAvailable(newUpgradeIndex);
	}

	/// <summary>
	/// Returns the cheapest next-level cost among upgrades that are not yet maxed. If all are maxed
	/// it returns 10000.
	/// </summary>
	public int FindLowestCost() {
		int lowestCost = 10000;
		int foundIndex = -1;
		for (int i = 0; i < GameController.upgradeAmounts.Length; i++) {
			if (GameController.upgradeAmounts[i] < UpgradeMeter.upgradeMax && upgradeCosts[GameController.upgradeAmounts[i]] < lowestCost) {
				lowestCost = upgradeCosts[GameController.upgradeAmounts[i]];
				foundIndex = i;
			}
		}
		if (GameController.DebugLog) {
			Debug.Log(name + " findlowestcost " + lowestCost);
		}
		return lowestCost;
	}

	void ProcessPurchase(int newUpgradeIndex) {
		//for now check if cost is less than bank
		if (GameController.staticGC.GetGoldRoseCountTotal() >= groupOpen.buyButton.GetCost()) {
		SaveLoadObj.savedGame.gameData.upgradesPurchased++;

			GameController.staticGC.UseGoldRoses(groupOpen.buyButton.GetCost());
			// Gold is spent before this check. The level increment, analytics event and meter
			// refresh happen only below the maximum.
			if (GameController.upgradeAmounts[newUpgradeIndex] < UpgradeMeter.upgradeMax) {
				GameController.staticGC.LogUpgradePurchasedEvent(groupOpen.titleText.text+"_Index"+newUpgradeIndex);
				GameController.upgradeAmounts[newUpgradeIndex]++;
				ProcessMeters();

				groupOpen.TurnOnMeter(GameController.upgradeAmounts[newUpgradeIndex]);
			}
		}
		// Runs even after a failed purchase, so the button reflects the new cost or the remaining
		// bank.
		CheckBuyButtonAvailable(newUpgradeIndex);
	}
	
	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown) {
		base.ProcessButtonDown(buttonIndex,buttonDown);
		int optionSelected;
		switch (buttonIndex) {
		case ButtonBase.BUTTONS.OPEN_UPGRADE1:
		case ButtonBase.BUTTONS.OPEN_UPGRADE2:
		case ButtonBase.BUTTONS.OPEN_UPGRADE3:
		case ButtonBase.BUTTONS.OPEN_UPGRADE4:
		case ButtonBase.BUTTONS.OPEN_UPGRADE5:
			// Relies on OPEN_UPGRADE1..5 being consecutive: OPEN_UPGRADE3 gives 2.
			optionSelected = ((int)buttonIndex-(int)ButtonBase.BUTTONS.OPEN_UPGRADE1);

			// Pressing the row that is already open and visible does nothing and returns false.
			if (!(optionSelected == (int)groupOpen.GetGroupIndex() && groupOpen.gameObject.activeSelf)) {
				GameController.staticGC.PlayButtonSound();
				groupOpen.TurnOn(optionSelected);
				GroupOpenSelected(optionSelected);
				ProcessMeters();
				return true;
			}
			else {

				return false;
			}
		case ButtonBase.BUTTONS.BUY_UPGRADE1:
		case ButtonBase.BUTTONS.BUY_UPGRADE2:
		case ButtonBase.BUTTONS.BUY_UPGRADE3:
		case ButtonBase.BUTTONS.BUY_UPGRADE4:
		case ButtonBase.BUTTONS.BUY_UPGRADE5:
			GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioWhip);
			ProcessPurchase((int)buttonIndex-(int)ButtonBase.BUTTONS.BUY_UPGRADE1);
			// Saves after every buy press, including one that did not afford the upgrade.
			GameController.staticGC.SaveGameProgress();
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Always reports true. For buy buttons it also refreshes their cost and availability first.
	/// </summary>
	public override bool ButtonTryAvailable (ButtonBase.BUTTONS buttonIndex) {
		switch (buttonIndex) {
		case ButtonBase.BUTTONS.BUY_UPGRADE1:
		case ButtonBase.BUTTONS.BUY_UPGRADE2:
		case ButtonBase.BUTTONS.BUY_UPGRADE3:
		case ButtonBase.BUTTONS.BUY_UPGRADE4:
		case ButtonBase.BUTTONS.BUY_UPGRADE5:
			CheckBuyButtonAvailable((int)buttonIndex-(int)ButtonBase.BUTTONS.BUY_UPGRADE1);
			return true;
		default:
			return true;
		}
	}
}
