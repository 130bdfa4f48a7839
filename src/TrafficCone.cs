/*
 * A light pushable traffic cone. Only the first smash counts: it switches to BUMPED, is shoved
 * away from the pusher with a random spin, and Update turns it off two seconds later. Explosions
 * turn it off at once, and in single player an active cone more than 5 units below the finish-line
 * creeper is removed.
 */
using UnityEngine;

public class TrafficCone : SpawnObjBase {
	private float spinSpeed = 240.0f;
	private float spinBackSpeedY = 3.0f;

	public TrafficCone () {
	}

	public override void TurnOn (Vector3 startPos) {
		base.TurnOn(startPos);
		
		bumpPushMod = 0.1f;
		bumpSpinMod = 1.0f;

		gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	public override void ResetRigidBody () {
		rigid2D.drag = 2.0f;
		rigid2D.angularDrag = 1.0f;
		//overrides these values instead of defaults
	}

	public override bool Explode () {
		ExplodeIced();
		
		float fxDist = 1.0f;
		for (int i = 0; i < 4; i++) {
			Vector3 startDirValue = new Vector3(UnityEngine.Random.Range(-fxDist, fxDist), UnityEngine.Random.Range(-fxDist, fxDist), 0.0f);
			Vector3 startPosValue = startDirValue + gameObject.transform.position;
			FxSpawnHelp.staticThis.startDir = startDirValue;
			FxContainer.staticThis.explosionList.Spawn(startPosValue);
		}

		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
		TurnOff();

		return true;
	}

	public override bool Smashed (GameObject smashObj, GameObject pushObj) {
		// Repeated smashes while bumped return false and add no force.
		if (currentState != SpawnObjBase.STATES.BUMPED) {
			SetState(SpawnObjBase.STATES.BUMPED);

			Vector3 pushDir = new Vector3(0.0f, 0.0f, 0.0f);
			if (pushObj != null) {
				// Example: pusher at (0,0) and cone at (3,4) give direction (0.6,0.8) and a force
				// of (36,48).
				pushDir = gameObject.transform.position - pushObj.gameObject.transform.position;
			}
			pushDir.z = 0.0f;
			
			// With no pusher the direction stays zero, so the cone enters BUMPED without being
			// pushed.
			if(pushDir != Vector3.zero){
				pushDir.Normalize();
			
				float barrelPushMod = 60.0f;
				Vector2 pushVec = new Vector2(barrelPushMod * pushDir.x, barrelPushMod * pushDir.y);
				rigid2D.AddForce(pushVec);
				
				float torqueMod = 10.0f;
				float pushTorque = UnityEngine.Random.Range(-torqueMod, torqueMod);
				rigid2D.AddTorque(pushTorque);
			}

			return true;
		}

		return false;
	}

	public override void Update () {
		base.Update();
		
		switch (currentState) {
		case STATES.ACTIVE:
			if(GameController.staticGC.singlePlayer){
				if(transform.position.y < GameController.staticGC.finishLineCreeper.transform.position.y - 5.0f){
					TurnOff();
				}
			}
			break;
		case STATES.BUMPED:
			if (currentStateTimer > 2.0f) {
				TurnOff();
			}
			break;
		}
	}
}
