/*
 * A thrown snowball that starts at about 20 times its throw direction and keeps being pushed along
 * it. It bursts into four snow chunks on a collision during a race, or after 3 seconds active.
 */
using UnityEngine;

public class SnowBall : SpawnObjBase 
{
	#region spawn
	public override void TurnOn( Vector3 startPos )
	{
		base.TurnOn(startPos);
	}
	

	#endregion
	#region update
	public Vector2 throwVec;
	float throwMag = 20f;
	float startSpeed = 20f;
	
	public void SetThrowVec( Vector2 newVec )
	{
		throwVec = newVec;
		
		if (rigid2D == null)
		{
			rigid2D = gameObject.GetComponent<Rigidbody2D>();
		}
		// Speed is randomised between 19 and 21 before it scales the throw direction.
		float sizeV = Random.Range(-1f,1f) + startSpeed;
		
		rigid2D.velocity = sizeV * throwVec;
	}
	
	public override bool Explode()
	{
		SnowPuffHit();
		
		TurnOff();
		
		return true;
	}

	void SnowPuffHit()
	{
		float scFx = 1f;
		// Spawns four chunk effects within 1 unit in x and y of the ball, setting each one's
		// startDir to its own offset just before it spawns.
		for ( int i = 0; i<4; ++i)
		{
			Vector3 fxVec = new Vector3( Random.Range(-scFx,scFx), Random.Range(-scFx,scFx), -0.5f );
			
			Vector3 fxPos = fxVec + transform.position;
			FxSpawnHelp.staticThis.startDir = fxVec;
			FxContainer.staticThis.snowballChunkList.Spawn( fxPos );
		}
	}
	
	void CollideBump( Collision2D coll )
	{
		if (coll.collider == null || coll.collider.gameObject == null)
		{
			return;
		}
		
		// Collisions outside a running race leave the ball intact.
		if (GameController.staticGC.RaceRunning())
		{

		}
		else return;
		
		SnowPuffHit();

		TurnOff();
	}
	
	/// <summary>
	/// Trigger contacts do nothing to a snowball.
	/// </summary>
	public override void OnTriggerEnter2D( Collider2D other)
	{
		
		
	}
	
	public override void OnCollisionEnter2D( Collision2D coll )
	{
		CollideBump(coll);
	}
	
	public override void AddForce(Vector2 newForce)
	{
		base.AddForce(newForce);
	}
	
	public override void ResetRigidBody()
	{
		rigid2D.drag = 1f;
		rigid2D.angularDrag = 1f;
	}

	public override void Update()
	{
		base.Update();
		
		if (GameController.staticGC.RaceRunning())
		{
			switch (currentState)
			{
			case STATES.ACTIVE:
				if (GameController.staticGC.RaceRunning())
				{
					Vector2 forceAdd = new Vector2( throwMag * throwVec.x * Time.deltaTime, throwMag * throwVec.y * Time.deltaTime );
					
					rigid2D.AddRelativeForce( forceAdd );
				}
				
				if (currentStateTimer > 3f)
				{
					SnowPuffHit();
					
					TurnOff();
				}
				break;
			}
		}
	}
	#endregion
}
