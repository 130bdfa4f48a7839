/*
 * Collapsed upgrade row that slides toward targetPos each frame and gives its open button the
 * matching OPEN_UPGRADE id.
 */
using UnityEngine;

public class UpgradeGroupClosed : UpgradeGroupBase {
	public Vector3 targetPos;

	public override void SetGroupIndex(int newIndex) {
		base.SetGroupIndex(newIndex);

		// Relies on OPEN_UPGRADE1..5 being consecutive, so index 2 maps to OPEN_UPGRADE3.
		openButton.buttonIndex = (ButtonBase.BUTTONS)((int)ButtonBase.BUTTONS.OPEN_UPGRADE1+newIndex);
	}

	public void Update() {
		// Moves 10% of the remaining gap each frame, which eases the row in and slows it near the
		// target.
		transform.position = Vector3.Lerp(transform.position,targetPos,0.1f);
	}
}
