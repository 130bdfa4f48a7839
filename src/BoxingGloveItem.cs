using UnityEngine;
public class BoxingGloveItem : PowerItemBase {

	/// <summary>
	/// Only hands off to the rider; the rider decides how many gloves to launch.
	/// </summary>
	public override void UseObject( HorsePlayer horsePlayer )
	{
		// ammo comes through in the form of multiple boxing gloves though
		horsePlayer.UseBoxingGlove();
	}

}
