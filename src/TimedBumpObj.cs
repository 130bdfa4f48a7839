/*
 * A bumpable obstacle in one of three kinds. The first bump plays that kind's sound, hides the
 * main art behind its hit art and knocks the piece away from the pusher. Update turns it off 2
 * seconds after the bump, or in single player once it falls more than 5 units below the
 * finish-line creeper. Explode scatters four explosion effects and turns it off at once.
 */
using UnityEngine;

public class TimedBumpObj : SpawnObjBase {
	
	float spinSpeed = 240.0f;
	float spinBackSpeedY = 3.0f;
	
	public GameObject hitArtObj;
	
	public float startAngle = 0;
	
	bool beenHit = false;
	
	public enum BUMP_TYPE {
		UTENSIL,
		PLATE,
		CUP,
	}
	public BUMP_TYPE bumpType;
	
	public override void TurnOn(Vector3 startPos){
		base.TurnOn(startPos);
		
		bumpPushMod = 0.1f;
		bumpSpinMod = 1.0f;

		gameObject.transform.eulerAngles = new Vector3(0, 0, startAngle);
		if(hitArtObj != null){
			hitArtObj.SetActive(false);
		}
		beenHit = false;
		
		// Full alpha is restored because a bump hides the main art by setting alpha to 0.
		gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1,1);
	}
	
	public override void SetState(SpawnObjBase.STATES newState){
		base.SetState(newState);
		
		// beenHit makes the sound and the art swap happen once per spawn even if BUMPED is set
		// again; TurnOn clears it.
		if(newState == SpawnObjBase.STATES.BUMPED && beenHit == false){
			beenHit = true;
			switch(bumpType){
			case BUMP_TYPE.CUP:
				GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBumpCup);
				break;
			case BUMP_TYPE.UTENSIL:
				GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBumpFork);
				break;
			case BUMP_TYPE.PLATE:
				GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBumpPlate);
				break;
			}
			
			if(hitArtObj != null){
				gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1,0); //invisible
				
				hitArtObj.gameObject.SetActive(true);
			}
		}
	}
	
	public override bool Explode(){
		float randRange = 1.0f;
		for(int i=0; i<4; i++){
			Vector3 randSpeed = new Vector3(Random.Range(-randRange, randRange), Random.Range(-randRange, randRange), 0.0f);
			Vector3 randStartPos = randSpeed + transform.position;
			
			FxSpawnHelp.staticThis.startDir = randSpeed;
			FxContainer.staticThis.explosionList.Spawn(randStartPos);
		}
		
		TurnOff();
		
		return true;
	}
	
	public override bool Smashed(GameObject smashObj, GameObject pushObj){
		// Only a piece that is not already bumped takes knockback and returns true; later smashes
		// return false.
		if(currentState != SpawnObjBase.STATES.BUMPED){
			
			SetState(SpawnObjBase.STATES.BUMPED);
			
			//actual knockback
			Vector3 knockDir = new Vector3(0,0,0);
			if(pushObj != null){
				knockDir = (transform.position - pushObj.gameObject.transform.position);
			}
			knockDir.z = 0;
			Vector3 spawnPos = transform.position;
			if(knockDir != Vector3.zero){
				knockDir.Normalize();
				// The force is 60 along the unit direction away from the pusher; a pusher directly
				// left gives (60, 0), plus a random spin torque of up to ±10.
				float knockStrength = 60.0f;
				Vector2 knockVect = new Vector2(knockDir.x * knockStrength, knockDir.y * knockStrength);
				
				rigid2D.AddForce(knockVect);
				
				float randTorque = 10.0f;
				float knockSpin = Random.Range(-randTorque, randTorque);
				rigid2D.AddTorque(knockSpin);
				
				knockDir = 0.5f * knockDir;
				spawnPos += knockDir;
			}
			
			return true;
		}
		return false;
	}
	
	public override void Update () {
		base.Update ();
		
		if(GameController.staticGC.RaceRunning() == true){
			switch(currentState){
			case STATES.ACTIVE:
				if(GameController.staticGC.singlePlayer == true ){
					// For example, with the creeper at y = 20, an active piece below y = 15 is
					// turned off.
					if(transform.position.y < GameController.staticGC.finishLineCreeper.transform.position.y-5  ){
						TurnOff();
					}
				}
				break;
			case STATES.BUMPED:
				if(currentStateTimer > 2){
					TurnOff();
				}
				break;
			}
		}
	}
}
