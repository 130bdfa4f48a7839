/*
 * A wandering turtle that drives itself forward along its own facing while the race runs, waggling
 * its two leg sprites. When any rigidbody or horse bumps it, it pulls into its shell by shrinking
 * its bottom art and spins slightly. Smashes push it away rather than destroying it. Explosions
 * scatter effects and four roses, then turn it off. Turtles placed in the level turn back on
 * whenever they are off, while spawned ones turn off after 25 seconds.
 */
using UnityEngine;

public class TurtleObj : SpawnObjBase {
	public GameObject bottomAll;
	public GameObject legs1;
	public GameObject legs2;
	bool hideNow;
	float driveSpeed = 5;
	/// <summary>
	/// Lifetime in seconds for spawned turtles. Turtles placed in the level ignore it.
	/// </summary>
	static float maxLifetime = 25;

	override public void ResetRigidBody() {
		rigid2D.angularDrag = 0.05f;
		rigid2D.drag = 0.5f;
	}

	/// <summary>
	/// Hiding scales the body to 0.01 instead of deactivating it, so it can be restored to scale 1
	/// on the next TurnOn. Only hiding plays the hit sound.
	/// </summary>
	void SetHide(bool newToggle) {
		hideNow = newToggle;
		if (hideNow) {
			GameController.staticGC.PlayAudioClip(GameController.staticGC.audioHitTurtle);
			bottomAll.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		}
		else {
			bottomAll.transform.localScale = new Vector3(1,1,1);
		}
	}

	override public void TurnOn(Vector3 startPos) {
		SetHide(false);
		base.TurnOn(startPos);
		// A random heading, because the drive force is relative to the body and the turtle walks
		// whichever way it faces.
		transform.eulerAngles = new Vector3(0,0, Random.Range(0f,360f));
	}

	void Update () {
		if (GameController.staticGC.GamePaused()) {
			return;
		}

		switch (currentState) {
		case STATES.OFF:
			// A placed turtle restarts at its current position as soon as it is found off.
			if (placedInLevel) {
				TurnOn(transform.position);
			}
			break;
		default:
			// This Update advances the state timer itself. The timer drives both the leg animation
			// and the lifetime.
			currentStateTimer += Time.deltaTime;
			legs1.transform.localPosition = new Vector3(0.03f*Mathf.Sin(12f*currentStateTimer) ,0,-0.1f);
			// The 3-radian phase shift keeps the second leg pair out of step with the first, so
			// the legs appear to alternate.
			legs2.transform.localPosition = new Vector3(0.03f*Mathf.Sin(12f*currentStateTimer+3f) ,0,-0.1f);

			if (GameController.staticGC.RaceRunning()) {
				// The force is scaled by deltaTime, so the push per frame stays proportional to
				// frame time.
				Vector2 driveForce = new Vector2(driveSpeed*Time.deltaTime,0);
				rigid2D.AddRelativeForce(driveForce);
			}

			if (currentStateTimer > maxLifetime) {
				if (!placedInLevel) {
					TurnOff();
				}
			}
			break;
		}
	}

	void CollideBump(Collision2D coll) {
		if (coll.collider == null || coll.collider.gameObject == null) {
			return;
		}

		if (!GameController.staticGC.RaceRunning()) {
			return;
		}

		Rigidbody2D collRigidbody = coll.collider.attachedRigidbody;
		HorsePlayer horsePlayer = coll.collider.GetComponent<HorsePlayer>();
		// Anything with a rigidbody or a HorsePlayer makes the turtle hide. Static colliders are
		// ignored.
		if (collRigidbody != null || horsePlayer != null) {
			SetHide(true);
			float smallSpin = 20f;
			rigid2D.AddTorque(Random.Range(-smallSpin,smallSpin));
		}
		else {
			return;
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {
		CollideBump(coll);
	}

	override public bool Smashed(GameObject smashObj, GameObject pushObj) {
		Vector3 dirFromEnemy = new Vector3(0,0,0);
		if (pushObj != null) {
			dirFromEnemy  = transform.position - pushObj.gameObject.transform.position;
		}
		
		// With no pusher the direction stays zero, and the turtle is neither moved nor turned off.
		// Otherwise it is shoved 110 units away from the pusher with a random spin of up to 25.
		if (dirFromEnemy.magnitude > 0) {
			float force = 110;
			dirFromEnemy.Normalize();
			dirFromEnemy = force*dirFromEnemy;
			
			if (rigid2D != null) {
				rigid2D.AddForce(new Vector2(dirFromEnemy.x,dirFromEnemy.y));
				float smallSpin = 25f;
				float t = Random.Range(-smallSpin,smallSpin);
				rigid2D.AddTorque(t);
			}
		}

		return true;
	}

	override public bool Explode () {
		ExplodeIced();
		
		float spawnSpreadHalf = 1;
		int chunkNum = 4;
		for (int i=0; i<chunkNum; i++) {
			Vector3 startDir = new Vector3(Random.Range(-spawnSpreadHalf,spawnSpreadHalf),Random.Range(-spawnSpreadHalf,spawnSpreadHalf),0);
			Vector3 pos = startDir + transform.position;
			FxSpawnHelp.staticThis.startDir = startDir;
			FxContainer.staticThis.explosionList.Spawn(pos);
		}


		int spawnNum = 4;
		float firstAngle = 0;
		// 360 / 4 = 90 degrees between the four roses, each placed 0.65 units out.
		float addAng = (360/(float)spawnNum);

		for (int i = 0; i < spawnNum; i++) {
			Vector3 startDir = new Vector3(0.65f,0,0);
			
			Vector3 rotDir = Quaternion.Euler(0, 0, firstAngle) * startDir;
			Vector3 pos = transform.position+rotDir;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(pos);
			firstAngle +=addAng;
		}


		TurnOff();
		return true;
	}
}
