/*
 * Pooled obstacle that swings side to side around its spawn point until something pushes it. Wind
 * force from AddForce stops the swing and drifts it right; a smash bumps it away from the pusher,
 * and Explode turns it into explosions and a ring of roses. Update moves it only while the race
 * runs and it is not frozen.
 */
using UnityEngine;

public class Pendulum : SpawnObjBase
{
	public GameObject shadowArt;


	bool windPushed = false;

	Vector3 vel = new Vector3 ();
	Vector3 spawnPos = new Vector3 ();
	float swingXDist = 3f;
	float pushRightSpeed = 2f;

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
	}

	public override void TurnOn (Vector3 startPos)
	{
		base.TurnOn (startPos);
		windPushed = false;
		spawnPos = startPos;
		// Random starting phase, so pendulums spawned together do not swing in step.
		currentStateTimer = Random.Range (0f, 5f);
	}

	public override void HitFinishLineTrigger ()
	{
		TurnOff ();
	}

	public override bool Explode ()
	{

		ExplodeIced ();

		float explosionOffset = 1f;

		for (int i = 0; i < 4; i++)
		{
			FxSpawnHelp.staticThis.startDir = new Vector3 (Random.Range (-explosionOffset, explosionOffset), 
				Random.Range (-explosionOffset, explosionOffset), 0f);
			Vector3 explodePos = FxSpawnHelp.staticThis.startDir + transform.position;
			FxContainer.staticThis.explosionList.Spawn (explodePos);

		}

		//spawn roses
		int numRoses = 6;
		float startAngle = 0f;
		// Six roses 60 degrees apart on a ring of radius 0.65.
		float angleAdd = 360f / numRoses;
		for (int i = 0; i < numRoses; i++)
		{
			Vector3 fwd = new Vector3 (0.65f, 0f, 0f);
			Vector3 offsetVec = Quaternion.Euler (0f, 0f, startAngle) * fwd;
			Vector3 posOffset = transform.position + offsetVec;
			GameController.staticGC.RaceTrackCurrent ().SpawnSingleRose (posOffset);
			startAngle += angleAdd;
		}

		TurnOff ();
		return true;
	}

	public override bool Smashed (GameObject smashObj, GameObject pushObj)
	{
		GameController.staticGC.PlayAudioClip (GameController.staticGC.audioBongHit);
		// The sound plays on every smash, but only the first one bumps and returns true.
		if (currentState != SpawnObjBase.STATES.BUMPED)
		{
			SetState (SpawnObjBase.STATES.BUMPED);

			Vector3 playerVec = new Vector3 (0, 0, 0);
			if (pushObj != null)
			{
				playerVec = transform.position - pushObj.gameObject.transform.position;
			}
			playerVec.z = 0;
			Vector3 origPos = transform.position;
			// With no pusher the vector stays zero and no force is applied; otherwise a force of 5
			// points away from the pusher.
			if (playerVec != Vector3.zero)
			{
				playerVec.Normalize ();
				float bounceAmt = 5f;
				Vector2 bounceForce = new Vector2 (bounceAmt * playerVec.x, bounceAmt * playerVec.y);
				rigid2D.AddForce (bounceForce);
				rigid2D.collisionDetectionMode = CollisionDetectionMode2D.None;

			}
			return true;
		}
		return false;
	}

	public override void AddForce (Vector2 newForce)
	{
		base.AddForce (newForce);
		windPushed = true;
	}

	public override void ResetRigidBody ()
	{
		rigid2D.drag = 2f;
		rigid2D.angularDrag = 1000000;
	}

	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();

		if (GameController.staticGC.RaceRunning () && icedFrozen == false)
		{
			switch (currentState)
			{
				case STATES.ACTIVE:
				{
					if (!windPushed)
					{
						// x is spawn x plus 3 times the sine of the state timer; a timer of pi/2
						// puts it 3 units right of spawn.
						transform.position = new Vector3 (spawnPos.x + swingXDist * Mathf.Sin (currentStateTimer), spawnPos.y, transform.position.z);



						if (GameController.staticGC.singlePlayer)
						{
							if (transform.position.y < GameController.staticGC.finishLineCreeper.transform.position.y - 5f)
							{
								TurnOff ();
							}
						}

					}
					else
					{
						// After a wind push it drifts right at 2 units per second until it reaches
						// spawn x plus 3, then stops.
						if (transform.position.x < spawnPos.x + swingXDist)
						{
							transform.position = new Vector3 (transform.position.x + pushRightSpeed * Time.deltaTime, spawnPos.y, transform.position.z);
						}
					}
				}
				break;

				case STATES.BUMPED:
				{

				}
				break;
			}
		}
		else
		{

		}
	}
}
