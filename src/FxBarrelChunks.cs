/*
 * Pooled debris effect that reads the shared FxSpawnHelp settings for direction, speed, damping
 * and scale when turned on. It then flies outward, slows, spins down, fades and optionally grows
 * until its lifetime ends and it turns itself off. FxSpawnHelp must be set before the spawn call,
 * because TurnOn reads its values at that moment.
 */
using UnityEngine;

public class FxBarrelChunks : FxSpawnObj {

	Vector3 vel = new Vector3();
	float spinDecel;
	public float scaleUp;
	
	public float smoothDampTarget = 0.5f;	
	float dampTarget = 1.0f;
	public float spinRange = 300.0f;
	float spinSpeed = 500.0f;
	Vector3 decelVel = new Vector3(1,1,1);
	
	public float explodeSpeed = 10.0f;
	
	public float decel = 1.0f;
	
	float scaleMod = 1.0f;
	public float lifetimeFade = 0.25f;
	
	public override void TurnOn(Vector3 startPos)
	{
		// decelVel serves as SmoothDamp's velocity reference, so it is reset on each use.
		decelVel = new Vector3(decel, decel, decel);
		
		transform.position = startPos;
		// Normalizes the shared vector in place, so later readers also see it normalized.
		FxSpawnHelp.staticThis.startDir.Normalize();
		// Speed is in [0.5, 1] × explodeSpeedMod × explodeSpeed; with mod 1 and speed 10, that is
		// 5 to 10 units per second.
		vel = Random.Range(0.5f * FxSpawnHelp.staticThis.explodeSpeedMod * explodeSpeed, FxSpawnHelp.staticThis.explodeSpeedMod * explodeSpeed)*FxSpawnHelp.staticThis.startDir;
		spinSpeed = Random.Range(-spinRange, spinRange);
		dampTarget = smoothDampTarget * FxSpawnHelp.staticThis.smoothDampTarget;
		gameObject.SetActive(true);
		scaleMod = FxSpawnHelp.staticThis.scaleMod;
		
		transform.eulerAngles = new Vector3(0,0, Random.Range(-angleRange, angleRange));
		transform.localScale = new Vector3(transform.localScale.x * 
		                                   FxSpawnHelp.staticThis.scaleMod, transform.localScale.y * FxSpawnHelp.staticThis.scaleMod, 1);
		SetState(STATES.ACTIVE);
		
		PickArt();
	}
	
	public override void Update(){
		currentStateTimer += Time.deltaTime;
		switch(currentState)
		{
			case STATES.ACTIVE:
		    	transform.position = transform.position + vel * Time.deltaTime;
				vel = Vector3.SmoothDamp(vel, Vector3.zero, ref decelVel, lifetime * dampTarget);
				
				transform.eulerAngles = new Vector3(0,0, transform.eulerAngles.z + spinSpeed * Time.deltaTime);
				spinSpeed = Mathf.SmoothDamp(spinSpeed, 0, ref spinDecel, lifetime);
				
				// With lifetime 1 and lifetimeFade 0.25 the fade starts at 0.75 s, and alpha is
				// 0.5 at 0.875 s.
				float fadeTimer = lifetime - lifetimeFade;
				if(currentStateTimer > fadeTimer)
					activeArtObj.transform.GetComponent<Renderer>().material.color = new Color(1,1,1, 1 - (currentStateTimer - fadeTimer)/lifetimeFade);
				
				if(scaleUp > 0)
				{
					
					// Scale is set outright from scaleMod; with scaleMod 1 and scaleUp 2, it is 2
					// at half lifetime.
					float norm1Time = currentStateTimer/lifetime;
					float scaleFactor = scaleMod * (1 + scaleUp * norm1Time);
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
