/*
 * Runs the base race track setup, then marks this track as a training run.
 */
using UnityEngine;

public class RaceTrackTraining : RaceTrack
{

	public override void Start ()
	{

		base.Start ();
		training = true;
	}

}
