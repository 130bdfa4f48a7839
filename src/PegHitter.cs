/*
 * Tilts a peg striker when bumped and plays a click whenever the reported check index changes
 * between frames.
 */
using UnityEngine;

public class PegHitter : MonoBehaviour
{
	float pegBumpedAngle = 50f;
	float targetAngle;
	bool bumpedThisFrame;
	bool bumpedLastFrame;
	int indexThisFrame;
	int indexLastFrame;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void PegBumped (float moveDir, int lastCheckIndex)
	{
		bumpedThisFrame = true;
		targetAngle = pegBumpedAngle;
		indexThisFrame = lastCheckIndex;
	}

	// Update is called once per frame
	void Update ()
	{
		// Each frame turns 10% of the way toward the target, which resets to 0 afterwards, so it
		// leans toward 50 degrees only on the frame after a bump.
		float rate = .1f;
	
		transform.eulerAngles = new Vector3 (0f, 0f, Mathf.Lerp (transform.eulerAngles.z, targetAngle, rate));
	
		targetAngle = 0f;
		if( indexLastFrame != indexThisFrame)
		{
			GameController.staticGC.PlayAudioClip (GameController.staticGC.audioWheelClick);
		}

		bumpedLastFrame = bumpedThisFrame;
		bumpedThisFrame = false;
		indexLastFrame = indexThisFrame;
	}
}
