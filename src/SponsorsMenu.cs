/*
 * A menu that turns on through its base class with nothing more.
 */
using UnityEngine;

public class SponsorsMenu : MenuBase {

	public override void TurnOn()
	{
		base.TurnOn ();

	}
}
