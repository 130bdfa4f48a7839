/*
 * A spawned piece whose per-frame update only runs the base class update.
 */
using UnityEngine;

public class SpotlightTopObj : SpawnObjBase {
	
	bool clockwise = true;
	
	public override void Update () {
		base.Update ();
		
	}
}
