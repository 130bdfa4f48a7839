/*
 * Pooled effect that takes its direction from the shared FxSpawnHelp.startDir, then moves, slows,
 * spins down, fades and optionally grows until its lifetime ends. Unlike FxBarrelChunks, it
 * ignores FxSpawnHelp's speed, damping and scale modifiers and starts at a random full-circle
 * rotation.
 */
using UnityEngine;

public class FxRoseGet : FxSpawnObj {
	
	Vector3 vel = new Vector3();
	float spinDecel;
	public float scaleUp;
	
	public float smoothDampTarget = 0.5f;	
	public float spinRange = 300.0f;
	float spinSpeed = 500.0f;
	Vector3 decelVel = new Vector3(1,1,1);
	
	public float explodeSpeed = 10.0f;
	
	public float decel = 1.0f;
	
	public float lifetimeFade = 0.25f;
	
	public override void TurnOn(Vector3 startPos)
	{
		decelVel = new Vector3(decel, decel, decel);
		
		transform.position = startPos;
		FxSpawnHelp.staticThis.startDir.Normalize();
		// With the default explodeSpeed of 10, the speed falls between 5 and 10.
		vel = Random.Range(0.5f * explodeSpeed, explodeSpeed)*FxSpawnHelp.staticThis.startDir;
		spinSpeed = Random.Range(-spinRange, spinRange);
		gameObject.SetActive(true);

		transform.eulerAngles = new Vector3(0,0, Random.Range(0f,360f));

		SetState(STATES.ACTIVE);
		
		PickArt();
	}
	
	public override void Update(){
		currentStateTimer += Time.deltaTime;
		switch(currentState)
		{
			case STATES.ACTIVE:
		    	transform.position = transform.position + vel * Time.deltaTime;
				// smoothTime is lifetime × smoothDampTarget; with the defaults that is 0.2 × 0.5 =
				// 0.1 s.
				vel = Vector3.SmoothDamp(vel, Vector3.zero, ref decelVel, lifetime * smoothDampTarget);
				
				transform.eulerAngles = new Vector3(0,0, transform.eulerAngles.z + spinSpeed * Time.deltaTime);
				spinSpeed = Mathf.SmoothDamp(spinSpeed, 0, ref spinDecel, lifetime);
				
				float fadeTimer = lifetime - lifetimeFade;
				if(currentStateTimer > fadeTimer)
					activeArtObj.transform.GetComponent<Renderer>().material.color = new Color(1,1,1, 1 - (currentStateTimer - fadeTimer)/lifetimeFade);
				
				if(scaleUp > 0)
				{
					float norm1Time = currentStateTimer/lifetime;
					// Scale is set from 1 and replaces any earlier localScale; scaleUp 1 reaches 2
					// at the end.
					float scaleFactor = 1 + scaleUp * norm1Time;
					transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
					
				}
				
				if(currentStateTimer > lifetime)
				{
					TurnOff();
				}
		    	break;
			default:
				break;
		}
	}
}
