/*
 * A power item whose use is passed straight to the horse player's UseWater.
 */
using UnityEngine;

public class WaterPowerItem : PowerItemBase {
	public override void UseObject(HorsePlayer horsePlayer) {
        horsePlayer.UseWater();
	}
}
