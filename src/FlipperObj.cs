/*
 * Runs a hazard that waits in ACTIVE until a player without the flying power enters its trigger.
 * It then spins its rigidbody toward that player's side with torque each frame for a short window,
 * and after that moves to ATTACK_WAIT. Any other spawn object that touches it is exploded instead.
 * Update only acts while the race runs and the object is not ice-frozen, and level-placed
 * instances switch themselves on from OFF.
 */
using UnityEngine;

public class FlipperObj : SpawnObjBase{

	float swingStartAngle;
	float attackWaitTime = 1.25f;
	float attackDoneWaitTime = 1.5f;
	float swingAttackTime = 0.25f;
	float torqueSpin = 400.0f;
	float torqueSpinSlow = 300.0f;
	float swingEndAngle = 120f;
	public bool swingsRight = true;
	
	public override void SetState(SpawnObjBase.STATES newState)
	{
		base.SetState(newState);
		switch(currentState)
		{
		case STATES.ATTACK:
			GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioFlipper);
			break;
		}
	}
	
	public override void TurnOn(Vector3 startPos)
	{
		base.TurnOn(startPos);
		// Moves the centre of mass half a unit down in local space, which is the point the body
		// turns about when ATTACK adds torque.
		GetComponent<Rigidbody2D>().centerOfMass = new Vector2(0, -0.5f);
		// Resets rotation so each reuse starts upright.
		gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
	}
	
	public override bool Explode()
	{
		ExplodeIced();
		
		float range = 1;
		// Four explosion effects go out at random offsets within plus or minus 1 on x and y. Each
		// offset is written to the shared FxSpawnHelp.startDir just before Spawn, and effects such
		// as FxBarrelChunks read it in TurnOn as their travel direction.
		for(int i = 0; i<4; ++i)
		{
			Vector3 rdir = new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0);
			Vector3 pos = rdir + transform.position;
			
			FxSpawnHelp.staticThis.startDir = rdir;
			FxContainer.staticThis.explosionList.Spawn(pos);
		}
		
		//rose burst
		int roseNum = 8;
		float angle = 0;
		// 360/8 gives 45-degree steps, so roses sit at 0, 45 … 315 degrees, each 0.65 from centre;
		// for example, 90 degrees gives an offset of (0, 0.65, 0).
		float angleRange = 360.0f/roseNum;
		float dist = 0.65f;
		for(int i = 0; i<roseNum; ++i)
		{
			Vector3 disV = new Vector3(dist, 0,0);
			Vector3 offset = Quaternion.Euler(0, 0, angle) * disV;
			Vector3 pos = transform.position + offset;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(pos);
			angle += angleRange;
		}
		
		TurnOff();
		return true;
		
	}
	
	void OnTriggerEnter2D(Collider2D other){
		if(GameController.DebugLog)
			Debug.Log(name + " on trigger2d " + other);
		if(other != null && GameController.staticGC.RaceRunning())
		{
			HorsePlayer hP = other.gameObject.GetComponent<HorsePlayer>();
			if(hP != null)
			{
				// Only an ACTIVE flipper reacts, so one that is attacking or waiting ignores
				// further contacts.
				if(!hP.FlyingPowerActive() && currentState == STATES.ACTIVE)
				{
					// Records the player's side for the ATTACK case in Update, which picks the
					// torque sign from it.
					if(other.gameObject.transform.position.x > transform.position.x)
						swingsRight = true;
					else
						swingsRight = false;
					
					SetState(STATES.ATTACK);
				}
			}
			else if(other.gameObject.GetComponent<SpawnObjBase>() != null)
			{
				SpawnObjBase spwnObj = other.gameObject.GetComponent<SpawnObjBase>();
				spwnObj.Explode();
			}
		}
	}

	public override void ResetRigidBody()
	{
		// High drag and angular drag make the body stop soon after torque stops.
		rigid2D.drag = 200;
		rigid2D.angularDrag = 20;
	}
	
	public override void Update(){
		if(GameController.staticGC.RaceRunning() && !icedFrozen)
		{
			base.Update();
			switch(currentState)
			{
			case STATES.OFF:
				if(placedInLevel)
				{
					TurnOn(transform.position);
				}
		    	break;
			case STATES.ACTIVE:
				if(GameController.staticGC.singlePlayer)
				{
					// In single player it turns off once it is more than 5 units below the finish
					// line creeper's y.
					if(transform.position.y < GameController.staticGC.finishLineCreeper.transform.position.y - 5)
					{
						TurnOff();	
					}
				}
		    	break;
			case STATES.ATTACK:
					// Torque of plus or minus 400 is added every frame until currentStateTimer
					// passes swingAttackTime (0.25 s).
					if(swingsRight)
						rigid2D.AddTorque(torqueSpin);
					else
						rigid2D.AddTorque(-torqueSpin);
				
					if(currentStateTimer > swingAttackTime)
					{
						SetState(STATES.ATTACK_WAIT);
					}
		    	break;
			// ATTACK_WAIT has no per-frame work here.
			case STATES.ATTACK_WAIT:
				
		    	break;
			}
		}
	}	
}
