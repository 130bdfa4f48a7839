/*
 * Expanded upgrade panel showing the details text, meter and buy button for one upgrade. It swaps
 * the buy controls for a maxed marker once the level reaches the meter maximum. TurnOn squashes it
 * vertically, and Update springs it back open.
 */
using UnityEngine;

public class UpgradeGroupOpen : UpgradeGroupBase {
	public BuyButton buyButton;
	public TextMesh detailsText;

	public GameObject openBuyGroup;
	public GameObject maxedObj;

	public override void SetGroupIndex(int newIndex) {
		base.SetGroupIndex(newIndex);
		detailsText.text = UpgradeGroupBase.upgradeDetails[newIndex];
	}

	public override void SetUpgradeMenu(UpgradeMenu newMenu) {
		base.SetUpgradeMenu(newMenu);
		buyButton.parentMenu = newMenu;
	}

	public void TurnOn (int newIndex) {
		openBuyGroup.SetActive(true);
		maxedObj.SetActive(false);
		gameObject.SetActive(true);
		SetGroupIndex(newIndex);
		// The meter shows the stored purchase level for this upgrade.
		TurnOnMeter(GameController.upgradeAmounts[newIndex]);

		if (GameController.upgradeAmounts[newIndex] >= UpgradeMeter.upgradeMax) {
			SetMaxed();
		}

		// Assumes BUY_UPGRADE1..5 are consecutive, so the buy button's id carries the upgrade
		// index.
		buyButton.buttonIndex = (ButtonBase.BUTTONS)((int)(ButtonBase.BUTTONS.BUY_UPGRADE1)+newIndex);

		// Starts at half height. Update lerps y 10% toward 1 each frame: 0.5, 0.55, 0.595 and so
		// on.
		transform.localScale = new Vector3(1f,0.5f,1f);
	}

	public void SetMaxed() {
		openBuyGroup.SetActive(false);
		maxedObj.SetActive(true);
	}

	public void TurnOff () {
		gameObject.SetActive(false);
		TurnOnMeter(0);
	}

	public void Update() {
		transform.localScale = new Vector3(transform.localScale.x,Mathf.Lerp(transform.localScale.y,1,0.1f),1f);
	}
}
