/*
 * Power item that gives the horse carrots for three seconds.
 */
using UnityEngine;

public class CarrotsPowerItem : PowerItemBase
{
	static float useTime = 3f;

	public override void UseObject( HorsePlayer horsePlayer)
	{
		horsePlayer.UseCarrots( useTime);
	}
}
