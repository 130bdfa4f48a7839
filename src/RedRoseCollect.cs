/*
 * A red rose pickup that adds to the red rose count and plays a random pickup sound when
 * collected, and sways its art while the race runs.
 */
using UnityEngine;


public class RedRoseCollect : RoseCollect
{
	public GameObject roseArt;

	public override void DidCollect ()
	{	
		GameController.staticGC.AddRedRoseCollect ();
		GameController.staticGC.PlayRandomAudioClip (GameController.staticGC.audioRedRoseGet);
	}
	

	public override void Update ()
	{
		if (GameController.staticGC.RaceRunning () == false)
			return;
		base.Update ();
		liveTime += Time.deltaTime;
		if (icedFrozen == false) {
			// Rocks the art between -45 and +45 degrees, and sin(2t) repeats about every 3.14
			// seconds of liveTime.
			roseArt.transform.eulerAngles = new Vector3 (0, 0, 45 * Mathf.Sin (2 * liveTime));
		}

	}
}
