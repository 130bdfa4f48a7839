/*
 * Base for rose pickups. Touching a HorsePlayer during a race calls DidCollect and then turns the
 * pickup off. SetAttract makes an active rose glide toward a target every frame until it is
 * collected.
 */
using UnityEngine;

public class RoseCollect : SpawnObjBase
{
	protected float liveTime;
	
	protected GameObject attractDestObj;

	
	
	public virtual void DidCollect ()
	{
		
	}

	public override void TurnOn (Vector3 startPos)
	{
		base.TurnOn (startPos);
		liveTime = 0;
	}
	
	public virtual void SetAttract (GameObject newDestObj)
	{
		// Only ACTIVE roses switch to ATTRACT, so a rose that is already being attracted keeps its
		// first target.
		if (currentState == STATES.ACTIVE) {
			SetState (STATES.ATTRACT);
			attractDestObj = newDestObj;
		}
	}


	
	
	public override void ExplodeIced ()
	{
		
	}

	public override void OnTriggerEnter2D (Collider2D other)
	{
		if (other == null || other.gameObject == null || !GameController.staticGC.RaceRunning ())
			return;
		
		if (other.GetComponent <HorsePlayer> () != null) {
			DidCollect ();
			TurnOff ();
		}
	}

	
	
	public override void Update ()
	{
		base.Update ();
		
		
		switch (currentState) {
		case STATES.ATTRACT:
			{	
				// Moves 10% of the remaining distance each frame, slowing as it nears the target;
				// a frozen rose or an inactive target makes it wait in place.
				if (attractDestObj.activeSelf == true && icedFrozen == false) {
					// Drag till you hit the player.
					Vector3 between = Vector3.Lerp (transform.position, attractDestObj.transform.position, 0.1f);
					transform.position = between;
					
				}
				break;
			}
		}
	}
	
	
}
