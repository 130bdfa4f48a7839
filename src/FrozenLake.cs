/*
 * Track object that ignores ice freezing and turns off at the finish line trigger. On Explode it
 * scatters four explosion effects and a ring of eight roses, then turns off. Randomly spawned
 * lakes get a random tilt, while level-placed ones keep their rotation and turn themselves on from
 * OFF while the race runs.
 */
using UnityEngine;

public class FrozenLake : SpawnObjBase {

	public override void TurnOn(Vector3 startPos)
	{
		base.TurnOn(startPos);
		
		// The tilt is uniform between -30 and 30 degrees.
		if(!placedInLevel)
			transform.eulerAngles = new Vector3(0, 0, Random.Range(-30f,30f));
	}
	
	/// <summary>
	/// These overrides do nothing, so ice freeze calls leave the lake unchanged.
	/// </summary>
	public override void SetNotIceFrozen()
	{
		//for Ice
	}
	
	public override void SetIceFrozen()
	{
		//for Ice
	}
	
	public override void HitFinishLineTrigger()
	{
		TurnOff();
	}
	
	public override bool Explode()
	{
		
		float range = 1;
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
			// Other states need no per-frame work for the lake.
			default:
				break;
			}
		}
	}	
}
