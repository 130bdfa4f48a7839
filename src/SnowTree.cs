using UnityEngine;

/// <summary>
/// Track obstacle that sheds snow when bumped and, when exploded, bursts into a ring of six roses
/// before leaving the track.
/// </summary>
public class SnowTree : SpawnObjBase 
{
	public GameObject snowArt;
	bool windPushed = false;
	Vector3 vel = new Vector3();
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void SetState(STATES newState)
	{
		base.SetState(newState);
		
		switch(currentState)
		{
		// Four snow chunks spawn at random offsets within one unit on x and y; z is -0.5, so they
		// sit nearer the camera than the tree.
		case STATES.BUMPED:
			float spreadNum = 1;
			for(int i = 0; i < 4; i ++)
			{
				Vector3 pos = new Vector3(Random.Range(-spreadNum, spreadNum), Random.Range(-spreadNum, spreadNum), -0.5f);
				Vector3 spawnPos = pos + transform.position;
				// The offset is also handed over as the start direction, so each chunk flies
				// outward from the tree centre.
				FxSpawnHelp.staticThis.startDir = pos;
				FxContainer.staticThis.snowballChunkList.Spawn(spawnPos);
			}
			break;
		}
	}
	
	public override void TurnOn(Vector3 startPos)
	{
		base.TurnOn(startPos);
		
		windPushed = false;
				
		snowArt.gameObject.SetActive(true);
		
		// Sets the snow art back to full opacity at scale 2, the same size the bump fade starts
		// from.
		Renderer rend = snowArt.GetComponent<Renderer>();
		float alpha = 1;
		if(rend != null)
		{
			rend.material.color = new Color(1, 1, 1, alpha);
			snowArt.transform.localScale = new Vector3(1 + alpha, 1 + alpha, 1);
		}
	}
	
	public override void HitFinishLineTrigger()
	{
		TurnOff();
	}
	
	public override bool Explode()
	{
		// Ice chunks spawn only if the tree is frozen; the explosion and roses below spawn either
		// way.
		ExplodeIced();
		
		float spreadNum = 1;
		for(int i = 0; i < 4; i ++)
		{
			Vector3 pos = new Vector3(Random.Range(-spreadNum, spreadNum), Random.Range(-spreadNum, spreadNum), 0);
			Vector3 spawnPos = pos + transform.position;
			FxSpawnHelp.staticThis.startDir = pos;
			FxContainer.staticThis.explosionList.Spawn(spawnPos);
		}
		
		int numRoses = 6;
		float angle = 0;
		// 360 / 6 = 60 degrees apart, so roses land at 0, 60, ..., 300 on a circle of radius 0.65.
		float angleInc = 360f / numRoses;
			
		for(int i = 0; i < numRoses; i ++)
		{
			Vector3 dir = new Vector3(0.65f, 0, 0);
			Vector3 dirRot = Quaternion.Euler(0, 0, angle) * dir;
			Vector3 pos = transform.position + dirRot;
			
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(pos);	
			
			angle += angleInc;
		}
		
		// Must come after the rose loop, because TurnOff moves the transform away and the roses
		// are placed from transform.position.
		TurnOff();
		
		return true;
	}
	
	public override bool Smashed(GameObject smashObj, GameObject pushObj)
	{
		GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBongHit);
		
		// A second bump while the tree is still BUMPED only plays the sound and returns false, so
		// the state timer and snow fade do not restart.
		if(currentState != STATES.BUMPED)
		{
			SetState(STATES.BUMPED);
			
			Vector3 dir = new Vector3(0, 0, 0);
			if(pushObj != null)
			{
				dir = transform.position - pushObj.gameObject.transform.position;
			}
			dir.z = 0;
				
			Vector3 pos = transform.position;
			
			if(dir != Vector3.zero)
			{
			}
			
			return true;
		}
		
		return false;
	}
	
	
    public override void AddForce(Vector2 newForce)
    {
        base.AddForce(newForce);
		windPushed = true;
    }
	
	public override void ResetRigidBody()
	{
        // Very high drag keeps the tree almost still, even after wind forces are added.
        rigid2D.drag = 1000.0f;
		rigid2D.angularDrag = 1000000;
	}
	
	
	public override void Update()
	{
		base.Update();		
		
		// A frozen tree neither respawns nor fades its snow.
		if(GameController.staticGC.RaceRunning() && !icedFrozen)
		{
			switch(currentState)
			{
				case STATES.OFF:
					// A tree placed in the level that is OFF while the race runs turns back on
					// where it stands.
					if(placedInLevel)
					{
						TurnOn(transform.position);
					}
					break;
				case STATES.BUMPED:
					float alphaTime = 0.5f;
					if(currentStateTimer < alphaTime)
					{
						Renderer rend = snowArt.GetComponent<Renderer>();
						// Over 0.5 s, alpha goes 0 to 1: snow fades out and grows from scale 2 to
						// 3; at 0.25 s it is half transparent at 2.5.
						float alpha = currentStateTimer / alphaTime;
						if(rend != null)
						{					
							rend.material.color = new Color(1, 1, 1, 1 - alpha);
							snowArt.transform.localScale = new Vector3(2 + alpha, 2 + alpha, 1);
						}
					}
					else
					{
						snowArt.gameObject.SetActive(false);
					}
					break;
			}
		}
	}
}
