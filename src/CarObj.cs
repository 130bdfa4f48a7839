/*
 * Spawned car obstacle that drives north or south under a per-frame force during the race. It
 * plays a hit sound on its first collision with a horse and gets shoved by smash effects. When
 * exploded, it bursts into effects and roses before switching off.
 */
using UnityEngine;

public class CarObj : SpawnObjBase
{
	public GameObject carTop;
	bool hitSoundPlayed;

	float driveSpeed = -50f;
	public bool driveNorth = true;
	/// <summary>
	/// Shared direction read at each spawn, so every car spawned after a change follows the new
	/// setting.
	/// </summary>
	public static bool allDrivingNorth = true;

	public override void TurnOn ( Vector3 startPos)
	{
		base.TurnOn(startPos);

		hitSoundPlayed = false;

		driveNorth = allDrivingNorth;
		// North faces 0 degrees with positive force and south is rotated 180 with negative force;
		// a magnitude of 80 either way replaces the field's starting value.
		if( driveNorth)
		{
			transform.eulerAngles = new Vector3( 0f, 0f, 0f);
			driveSpeed = 80f;
		}
		else
		{
			transform.eulerAngles = new Vector3( 0f, 0f, 180f);
			driveSpeed = -80f;
		}
		// make random color
		carTop.GetComponent<Renderer>().material.color = new Color( Random.Range(0f,1f), 
		                                                           Random.Range(0f,1f), 
		                                                           Random.Range(0f,1f), 1f);

		// Integer Random.Range excludes 10, so values 0 to 9 give a 2 in 10 chance of the start
		// sound.
		if( Random.Range(0,10) < 2)
		{
			GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioCarStart);
		}
		
	}

	/// <summary>
	/// A drag of 1 on movement and spin makes pushes and drive forces fade.
	/// </summary>
	public override void ResetRigidBody()
	{
		rigid2D.angularDrag = 1f;
		rigid2D.drag = 1f;
	}

	// Update is called once per frame
	void Update ()
	{
		if( GameController.staticGC.RaceRunning() && currentState != STATES.OFF && !GameController.staticGC.GamePaused())
		{
			currentStateTimer += Time.deltaTime;
		
			// The force is scaled by frame time, giving about 80 units of force per second of
			// play.
			if( GameController.staticGC.RaceRunning())
			{
				Vector2 force = new Vector2( 0f, driveSpeed * Time.deltaTime);
				rigid2D.AddForce( force);
			}
		}

	}

	/// <summary>
	/// Only collisions with a HorsePlayer during a running race count; the sound plays once per
	/// spawn because TurnOn clears the flag.
	/// </summary>
	void CollideBump( Collision2D coll)
	{
		if( coll.collider == null || coll.collider.gameObject == null)
			return;

		if( coll.collider.GetComponent<HorsePlayer>() != null)
		{
			if( GameController.staticGC.RaceRunning() == false)
				return;
		
			if( hitSoundPlayed == false)
			{
				hitSoundPlayed = true;
				GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioCarHit);
			}
			return;
		}		
	}

	void OnCollisionEnter2D(Collision2D coll) 
	{
		CollideBump( coll);
	}

	public override bool Smashed( GameObject smashObj, GameObject pushObj)
	{
		// With no push object, or one at the same position, the direction stays zero and nothing
		// is applied; true is returned either way.
		Vector3 moveDir = new Vector3( 0f,0f,0f);
		if( pushObj != null)
		{
			moveDir = transform.position - pushObj.gameObject.transform.position;
		}
		
		if( moveDir.magnitude > 0)
		{
			// A push of 100 along the unit direction away from the pusher, plus a random spin of
			// up to 25 either way.
			float pushPower = 100f;
			moveDir.Normalize();
			moveDir = pushPower * moveDir;
			if( rigid2D != null)
			{
				rigid2D.AddForce( new Vector2( moveDir.x, moveDir.y));
			
				float torquePower = 25f;
				float useAngleVel = Random.Range( -torquePower, torquePower);
				rigid2D.AddTorque( useAngleVel);
			}
		}
		return true;
	}

	public override bool Explode()
	{
		float burstSize = 1f;

		// Four explosion effects spawn at random offsets inside a 2 by 2 square, with startDir set
		// to each offset just before its Spawn call.
		int burstCount = 4;	// roses amount
		for( int i = 0; i < burstCount; i++)
		{
			Vector3 burstDir = new Vector3( Random.Range(-burstSize,burstSize), Random.Range(-burstSize,burstSize), 0f);
			Vector3 spawnPos = burstDir + transform.position;
			FxSpawnHelp.staticThis.startDir = burstDir;
			FxContainer.staticThis.explosionList.Spawn( spawnPos);
		}

		// Four roses are placed on a 0.65 ring around the car at 0, 90, 180 and 270 degrees.
		float frontAngle = 0;
		float divideAngle = 360f/burstCount;
		for( int i = 0; i < burstCount; i++)
		{
			Vector3 carrotStart = new Vector3( 0.65f, 0f, 0f);
			Vector3 relAmount = Quaternion.Euler( 0f,0f,frontAngle) * carrotStart;
			
			Vector3 spawnPosition = transform.position + relAmount;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(spawnPosition);

			frontAngle += divideAngle;

		}

		// Ends by switching the car off and returning true.
		GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioBarrelBreak, 0.8f);
		TurnOff();
		return true;
	}
}
