/*
 * Moves a spawned butterfly in a straight line along a random heading while the race runs, flaps
 * its wings and switches it off once its lifetime passes. Ice slows its clock and halts its
 * motion.
 */
using UnityEngine;

public class ButterflyObj : SpawnObjBase
{
	public GameObject leftWing;
	public GameObject rightWing;
	static float maxLifetime = 20f;
	float flySpeed = 1f;

	public override void TurnOn ( Vector3 startPos)
	{
		base.TurnOn(startPos);

		// random rotation
		transform.eulerAngles = new Vector3( 0f, 0f, Random.Range(0f,360f));
	}

	public override bool Explode()
	{
		return false;
	}

	public override void Update ()
	{
		if( icedFrozen)
		{
			// A frozen butterfly's clock runs at a fifth of normal speed, so its lifetime is used
			// up more slowly.
			currentStateTimer += 0.2f * Time.deltaTime;
		}
		else
		{
			currentStateTimer += Time.deltaTime;
		}
		
		if( GameController.staticGC.RaceRunning() && currentState != STATES.OFF && ! GameController.staticGC.GamePaused())
		{
			Vector3 offset = new Vector3( flySpeed * Time.deltaTime, 0f, 0f);
			// Rotating the x offset by the facing angle moves the butterfly along the way it
			// faces, at one unit per second.
			Vector3 useOffset = Quaternion.Euler( 0f,0f, transform.eulerAngles.z) * offset;
			if( ! icedFrozen)
			{
				transform.position = transform.position + useOffset;
			}

			// wings
			leftWing.transform.localScale = new Vector3( 1f, 0.3f * Mathf.Sin(currentStateTimer*3f) + 0.7f, 1f);
			rightWing.transform.localScale = new Vector3( 1f, -leftWing.transform.localScale.y, 1f);

			if( currentStateTimer > maxLifetime)
			{
				TurnOff();
			}
		}
	}





}
