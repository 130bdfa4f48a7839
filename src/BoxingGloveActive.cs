using UnityEngine;

/// <summary>
/// Glove that flies up for 0.3 seconds and then falls back; while alive it destroys spawn objects
/// it touches, and it stops when it reaches the finish-line creeper or after 5 seconds.
/// </summary>
public class BoxingGloveActive : MonoBehaviour 
{
	// STATES  ------------------------
	enum STATES
	{
		FLY_FORWARD,
		FLY_BACKWARDS,
		PUNCHING
	};
	
	STATES	currentState;				// my current state
	float 	currentStateTimer;			// the timer for keeping track of how long we have been in our current state

	
	private float lifetime = 5.0f;	// how long will the missle last seeking?

	public HorsePlayer horsePlayer;		// what is the name of the horse that I shot out?
	public GameObject shockwaveArt;		// shockwave visual

	Vector3 vel = new Vector3();
	float flySpeed = 15f;			// how fast can I go

	bool punched = false;			// have we hit the top yet?
	float finishLineOffset = 3f;	// offset for getting to the finish line in general

	void SetState( STATES newState )
	{
		currentState = newState;
		currentStateTimer = 0.0f;
	}

	// called when instantiated
	void Start () 
	{

		currentStateTimer = 0.0f;
		punched= false;
		// SETUP : set intial state
		SetState( STATES.FLY_FORWARD );
	}

	//	COLLISION  ---------------------------
	void OnTriggerEnter2D( Collider2D other )
	{
		if(other == null || other.gameObject == null || GameController.staticGC.RaceRunning() == false)
			return;
		
		SpawnObjBase hitObj = other.GetComponent<SpawnObjBase>();
		if(hitObj != null)
		{
			hitObj.Explode();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GameController.staticGC.RaceRunning() == true)
		{
		
			// keep track of my timer
			currentStateTimer += Time.deltaTime;
			
			switch(currentState)
			{
				
				
				case STATES.FLY_FORWARD: 
					
					// reset angle
					this.transform.eulerAngles = new Vector3(0,0,0f);
					
					// fly up
					Vector3 dir = new Vector3(0,1,0);
					vel = flySpeed * dir;
					this.transform.position = this.transform.position + vel * Time.deltaTime;
					
					// either timed out, or close enough to target
					if(currentStateTimer>0.3f)
					{
						SetState(STATES.FLY_BACKWARDS);
					}

					// crude way of ending if boss mode
					if(GameController.staticGC.RaceTrackCurrent().SpawnBossMode() == true)
					{
						Destroy(this.gameObject);
						return;
					}
					
					break;

				case STATES.FLY_BACKWARDS: 
					
					// reset angle
					this.transform.eulerAngles = new Vector3(0,0,Mathf.Lerp(this.transform.eulerAngles.z,180f, 0.1f));
					
					// fly down
					Vector3 dir2 = new Vector3(0,-1,0);
					// Lerping velocity toward full downward speed makes the turn smooth rather
					// than sudden.
					vel = new Vector3(0f,Mathf.Lerp(vel.y,dir2.y * flySpeed, 0.2f),0f) ;
					this.transform.position = this.transform.position + vel * Time.deltaTime;

					
					// crude way of ending if boss mode
					if(GameController.staticGC.RaceTrackCurrent().SpawnBossMode() == true)
					{
						Destroy(this.gameObject);
						return;
					}
					
					
					break;
			}

			// fly up past finish line
			if(this.transform.position.y < GameController.staticGC.finishLineCreeper.transform.position.y + finishLineOffset)
			{
				GameController.staticGC.finishLineCreeper.SetPunched(this.transform.position.x);
				GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBoxingGlove);
				Destroy(this.gameObject);
			}
			// how very low are your standards?
			else if (currentStateTimer > lifetime)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
