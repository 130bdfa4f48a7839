using UnityEngine;

/// <summary>
/// Rider that starts off to one side of its spawn spot and drives across the track, pushed by
/// force, for at most 15 seconds.
/// </summary>
public class BikerObj : SpawnObjBase 
{
	//	BIKER SPAWN HELP  ---------------------------
	static float moveOffset = 5f;							// how far to move horizontally off screen
	static float moveOffsetExtra = 2.5f;					// how far to move horizontally off screen
	/// <summary>
	/// Each step of the index moves the start 2.5 units further right, whichever way the rider
	/// drives.
	/// </summary>
	public static int moveOffsetIndex = 0;					// an offset to push distance further and further out
	public static bool allDriveRight = true;				// do we drive to the right?
	public static float randomAngleRange = 0;				// random angle the rider can spawn as
	bool hitSoundPlayed = false;	// have we played hit sound?

	public GameObject topObj;

	static float maxLifetime = 15f;
	float driveSpeed = -50f;
	public bool driveRight = true;

	public static void RandomizeDir()
	{
		// Every biker turned on after this call drives the same way until the next call.
		allDriveRight = UnityEngine.Random.Range(0,2)  == 0? true:false;
	}

	public override void TurnOn( Vector3 startPos )
	{
		base.TurnOn(startPos);

		hitSoundPlayed = false;

		driveRight = allDriveRight;
		if(driveRight == true)
		{
			this.transform.eulerAngles = new Vector3(0,0,0);
			// Right-driving riders start 5 units left; left-driving ones start 5 units right and
			// face 180 degrees. Speed stays positive because the force is applied relative to
			// facing.
			this.transform.position = new Vector3(this.transform.position.x - moveOffset + moveOffsetExtra * moveOffsetIndex, this.transform.position.y,this.transform.position.z);
			driveSpeed = 50f;
		}
		else
		{
			this.transform.eulerAngles = new Vector3(0,0,180f);
			this.transform.position = new Vector3(this.transform.position.x + moveOffset + moveOffsetExtra * moveOffsetIndex, this.transform.position.y,this.transform.position.z);
			driveSpeed = 50f;
		}

		// do a little randomization of rider
		this.transform.eulerAngles = new Vector3(0,0,this.transform.eulerAngles.z + UnityEngine.Random.Range(-randomAngleRange, randomAngleRange));


		// About 20% of spawns play the start sound.
		if(UnityEngine.Random.Range(0,10) < 2)
		{
			GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBikerStart);
		}
	}

	// someone else collided with me
	void CollideBump(Collision2D coll)
	{
		if(coll.collider == null || coll.collider.gameObject == null || GameController.staticGC.RaceRunning() == false)
			return;

		// we ran into the player
		if(coll.collider.GetComponent<HorsePlayer>() != null)
		{
			// The hit sound plays once per spawn; the flag is reset in TurnOn.
			if(hitSoundPlayed == false)
			{
				hitSoundPlayed = true;
				GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBikerHit);
			}
			return;
		}
	}

	void OnCollisionEnter2D(Collision2D coll) 
	{
		CollideBump(coll);
	}


	void Update() 
	{
		if(GameController.staticGC.RaceRunning() == true){
			if(currentState != STATES.OFF && !GameController.staticGC.GamePaused())
			{
				currentStateTimer += Time.deltaTime;

				// do some visual stuff
				topObj.transform.localPosition = new Vector3(0f,0.12f * Mathf.Sin(4f*currentStateTimer),-0.6f);	
				
				// keep virtually moving horse forward
				if(GameController.staticGC.RaceRunning() == true)
				{
					// Relative force, so it pushes along the rider's facing, with its random angle
					// added.
					Vector2 driveForce = new Vector2(driveSpeed * Time.deltaTime, 0f);	// force has changed throughout level
					rigid2D.AddRelativeForce(driveForce);
				}

				if(currentStateTimer> maxLifetime)
				{
					TurnOff();
				}
			}
		}
	}

	//	DO SOME IMPACT  -----------------------
	public override bool Smashed(GameObject smashObj, GameObject pushObj)
	{

		// push me away from your face
		Vector3 dir = new Vector3(0,0,0);

		// With no push object, or with both at the same spot, nothing happens, but it still
		// returns true.
		if(pushObj != null)
		{
			dir =  this.transform.position - pushObj.gameObject.transform.position;
		}

		// give a little push per horse position change
		if(dir.magnitude > 0)
		{
			float forceMag = 120f;
			dir.Normalize();
			dir = forceMag * dir;

			if(rigid2D != null)
			{
				rigid2D.AddForce(new Vector2(dir.x,dir.y));

				// a little bit of imparted spin on the depression
				float spinPower = 25f;
				float randomOffset =UnityEngine.Random.Range(-spinPower,spinPower);
				rigid2D.AddTorque(randomOffset);
			}
		}
		return true;
	}

	public override void SetNotIceFrozen()
	{
		icedFrozen = false;
		foreach (Transform child in this.transform) 
		{
			if(child != null)
				SetNewColor(child.gameObject, Color.white);
		}

		if(rigid2D != null)
			ResetRigidBody();

	}

	public override void SetIceFrozen()
	{
		if(icedFrozen == false)
		{
			icedFrozen = true;
			if(rigid2D != null)
			{	
				// stop it from moving around
				rigid2D.angularDrag = 1000;
				rigid2D.drag = 1000;
			}
			foreach (Transform child in this.transform) 
			{
				if(child != null)
					SetNewColor(child.gameObject, SpawnObjBase.icedColor);
			}
		}
	}

	public override void ResetRigidBody()
	{
		rigid2D.angularDrag = 0.1f;
		rigid2D.drag = 0.1f;
	}


	// sets you off hitting another object
	public override bool Explode()
	{

		// MAKE LOTS OF FX
		float dim = 1f;
		for(int i =0; i< 4; i++)
		{
			// set fx attributes
			Vector3 dir =  new Vector3(UnityEngine.Random.Range(-dim,dim),UnityEngine.Random.Range(-dim,dim),0f);
			Vector3 spawnPos = dir + this.transform.position;
			FxSpawnHelp.staticThis.startDir = dir;
			FxContainer.staticThis.explosionList.Spawn(spawnPos);
			
		}


		// SETUP ROSES SHOOTING OUT
		int count = 4;
		float currentAngle = 0; //left
		// Four roses 90 degrees apart at 0.65 units: right, up, left, down.
		float diffByAngle = 360f/count;
		for(int i =0;i<count;i++)
		{
			Vector3 ogDir = new Vector3(0.65f,0,0);
			Vector3 hopDir = Quaternion.Euler(0,0,currentAngle)  * ogDir;
			
			Vector3 endPos = this.transform.position + hopDir;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(endPos);
			
			currentAngle += diffByAngle;
		}

		ExplodeIced();

		TurnOff();

		return true;
	}
}
