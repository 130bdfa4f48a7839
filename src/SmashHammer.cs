/*
 * Runs a pool of three hammers that orbit a target object and smash the spawned objects they
 * touch. The first hammer to start fills the static pool with copies parented to its own parent,
 * and Spawn then activates the first idle one. While active, a hammer swings in from 15 units to
 * about 2, spins around its target and drops lightning effects. After HorsePlayer.smashPowerTime,
 * or in boss mode, it swings back out and switches off a second later.
 */
using UnityEngine;

public class SmashHammer : MonoBehaviour 
{
	#region spawn
	
	/// <summary>
	/// A static pool shared by every instance. Spawn reads each slot, so CleanUp has to have filled
	/// them first.
	/// </summary>
	public static SmashHammer[] objsWorking = new SmashHammer[3];
	static float turningOffTime = 1f;
	public FxSpawnList fxLightning;
	static float angleOfsBase = 120f;
	static float hammerDistMax = 2f;
	static float hammerDistFar = 15f;
	
	enum STATES
	{
		OFF,
		ACTIVE,
		TURNING_OFF,
	};
	
	STATES currentState;
	float currentStateTimer;
	
	GameObject attachObj;
	
	void Start()
	{
		// Only the instance that finds slot 0 empty builds the pool. The copies it makes find slot
		// 0 already set.
		if (objsWorking[0] == null)
		{
			SmashHammer.CleanUp(this, transform.parent.gameObject);
		}
	}
	
	void SetState( STATES newState )
	{
		currentState = newState;
		currentStateTimer = 0f;
		
		switch (currentState)
		{
		case STATES.ACTIVE:
			// Each activation starts far out, so the hammer visibly swings in.
			hammerDist = hammerDistFar;
			break;
		}
	}
	
	public static void Spawn( GameObject newAttachObj )
	{
		for ( int i = 0; i < objsWorking.Length; ++i )
		{
			if (!objsWorking[i].ActiveObj())
			{
				// Slots 0, 1 and 2 get angles 0, 120 and 240. If all three are active, nothing
				// spawns.
				objsWorking[i].TurnOn( newAttachObj, i * angleOfsBase );
				break;
			}
		}
	}
	
	public static void CleanUp( SmashHammer objCopy, GameObject ownerObj )
	{
		for ( int i = 0; i < objsWorking.Length; ++i )
		{
			if (objsWorking[i] == null)
			{
				// New copies are offset by 0.05 in x and 0.001 in z per slot. Every slot, new or
				// not, is then reparented and switched off.
				Vector3 offPos = new Vector3( ownerObj.transform.position.x + i * 0.05f, ownerObj.transform.position.y, ownerObj.transform.position.z - i * 0.001f );
				objsWorking[i] = Instantiate( objCopy, offPos, Quaternion.identity);
			}
			objsWorking[i].transform.parent = ownerObj.transform;
			
			objsWorking[i].TurnOff();
		}
	}
	
	public bool ActiveObj()
	{
		return currentState != STATES.OFF;
	}
	
	public void TurnOff()
	{
		transform.position += new Vector3(0f,20f,0f);
		gameObject.SetActive(false);
		
		SetState( STATES.OFF );
	}
	
	public void TurnOn( GameObject newAttachObj, float newAngleOfs )
	{
		transform.position = newAttachObj.transform.position;
		attachObj = newAttachObj;
		
		gameObject.SetActive(true);

		transform.eulerAngles = new Vector3( 0f, 0f, newAngleOfs );
		
		SetState( STATES.ACTIVE );
	}

	void OnTriggerEnter2D( Collider2D other)
	{
		if (other.gameObject != null)
		{
			SpawnObjBase tempSpawn = other.gameObject.GetComponent<SpawnObjBase>();
			if (tempSpawn != null)
			{
				if ( tempSpawn.Smashed(gameObject, GameController.staticGC.GetCurrentPlayer().gameObject) )
				{
				}
				return;
			}
		}
	}
	#endregion
	#region update
	float angleOfs = 0f;
	
	float spinSpeed = 240f;
	
	float hammerDist = 2f;
	
	void SwingUpdate()
	{
		if (attachObj != null && attachObj.activeSelf)
		{
			UpdateFx();
			
			Vector3 distVec = new Vector3( hammerDist, 0f,0f);
			// The hammer's own z rotation sets its orbit angle, so the spin below also carries it
			// around the target. At 240 degrees per second, one full circle takes 1.5 seconds.
			Vector3 finVec = (Quaternion.Euler( 0f, 0f, transform.eulerAngles.z + angleOfs ) * distVec);
			
			transform.position = attachObj.transform.position + finVec;
			
			gameObject.transform.eulerAngles = new Vector3( 0f, 0f, transform.eulerAngles.z + spinSpeed * Time.deltaTime);
		}
		else
		{
			// A missing or inactive target switches the hammer off at once.
			TurnOff();
		}
	}

	float fxTimer;
	float fxTimeMax = 0.1f;

	void UpdateFx()
	{
		fxTimer += Time.deltaTime;

		if (fxTimer > fxTimeMax)
		{
			// Subtracting keeps the leftover time, so effects stay close to one per 0.1 seconds.
			fxTimer -= fxTimeMax;
			fxLightning.Spawn( gameObject.transform.position );
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Timers and motion pause while no race is running.
		if (GameController.staticGC.RaceRunning())
		{
			currentStateTimer += Time.deltaTime;
			
			switch (currentState)
			{
			case STATES.ACTIVE:
				// Each frame closes 5% of the gap to 2 units. TURNING_OFF moves back out by 7% per
				// frame.
				hammerDist = Mathf.Lerp(hammerDist, hammerDistMax, 0.05f);
				SwingUpdate();
				
				// SwingUpdate has turned the hammer off when its player is gone.
				if (currentState == STATES.OFF)
				{
					break;
				}
				if (currentStateTimer > HorsePlayer.smashPowerTime )
				{
					SetState( STATES.TURNING_OFF );
				}
				else if (GameController.staticGC.RaceTrackCurrent().SpawnBossMode())
				{
					SetState( STATES.TURNING_OFF );
				}
				break;
			case STATES.TURNING_OFF:
				hammerDist = Mathf.Lerp(hammerDist, hammerDistFar, 0.07f);
				SwingUpdate();
				
				if (currentStateTimer > turningOffTime)
				{
					TurnOff();
				}
				break;
			}
		}
	}
	#endregion
}
