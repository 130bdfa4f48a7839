/*
 * Shared base for the upgrade panels. It maps an integer upgrade index to the UPGRADE_TYPE enum,
 * to the matching title string and to one art object, of which exactly one is shown. It also
 * forwards meter levels to its UpgradeMeter and sets which menu its open button reports to.
 */
using UnityEngine;

public class UpgradeGroupBase : MonoBehaviour {
	public UpgradeMenu upgradeMenu;
	public ButtonBase openButton;
	protected UPGRADE_TYPE groupIndex;

	public UpgradeMeter upgradeMeter;
	public TextMesh titleText;

	/// <summary>
	/// MAX is not an upgrade. It is the count, 5, used to size arrays.
	/// </summary>
	public enum UPGRADE_TYPE {
		FINISH_CREEPER,
		DEFLATION,
		ROSE_MAGNET,
		SPIN_DAMPING,
		BUMP_DAMPING,
		MAX
	}

	/// <summary>
	/// Indexed by UPGRADE_TYPE ordinal, so the order must match the enum.
	/// </summary>
	public static string[] upgradeTitles = {
		"Finish Creeper",
		"Deflation",
		"Rose Magnet",
		"Spin Damping",
		"Bump Damping"
	};

	public static string[] upgradeDetails = {
		"Slow down how quickly the finish line creeps.",
		"Lower how much Powerup costs increase.",
		"Attracts nearby Red Roses to you!",
		"Makes you slightly less derpy after bumps.",
		"Decreases getting knocked back."
	};

	public GameObject[] upgradeArt = new GameObject[(int)UPGRADE_TYPE.MAX];

	public void TurnOnMeter(int newMeterSize) {
		upgradeMeter.TurnOnMeter(newMeterSize);
	}

	public virtual void SetUpgradeMenu(UpgradeMenu newMenu) {
		upgradeMenu = newMenu;
	}

	/// <summary>
	/// newIndex must be in 0..4 and within upgradeArt. Every art object is hidden first, so only
	/// the chosen one remains visible.
	/// </summary>
	public virtual void SetGroupIndex(int newIndex) {
		groupIndex = (UPGRADE_TYPE)newIndex;
		titleText.text = upgradeTitles[newIndex];

		for (int i =0; i < upgradeArt.Length; i++) {
			upgradeArt[i].gameObject.SetActive(false);
		}

		upgradeArt[newIndex].gameObject.SetActive(true);
	}

	public UPGRADE_TYPE GetGroupIndex() {
		return groupIndex;
	}

	public void SetParentMenu(MenuBase newParentMenu) {
		openButton.parentMenu = newParentMenu;
	}
}
