/*
 * A breakable TV object that can trigger a video ad. When a horse player smashes it, it scatters
 * chunks and four roses, then enters PRE_ATTACK to look for an ad. If one is ready at once, or on
 * a later poll, it pauses the game, shows the ad, explodes objects around where it was hit and
 * turns off. If no ad comes in time, it simply turns off. Any other smash or explosion turns it
 * off straight away.
 */
using UnityEngine;

public class TVAdObj : SpawnObjBase {
	/// <summary>
	/// Seconds between ad-readiness polls while waiting in PRE_ATTACK.
	/// </summary>
	static float recheckAdReadyTime = 0.5f;
	/// <summary>
	/// How long PRE_ATTACK may last, measured on currentStateTimer, before the object gives up and
	/// turns off without showing an ad.
	/// </summary>
	static float totalCheckAdTime = 2f;
	float adCheckSubTimer = 0;
	/// <summary>
	/// Position when PRE_ATTACK began. It is kept because the object is moved away while waiting,
	/// and the ad blast must happen where the TV actually was.
	/// </summary>
	Vector3 lastPos;
	
	// Use this for initialization
	void Start () {
		rigid2D = GetComponent<Rigidbody2D>();
		if (GameController.DebugLog) {
			Debug.Log(" TV AD START ");
		}
	}
	
	override public void ResetRigidBody() {
		rigid2D.drag = 4.0f;
		rigid2D.angularDrag =200000.0f; 
	}

	/// <summary>
	/// PRE_ATTACK is the ad attempt. Either show the ad now and turn off, or hide the object and
	/// let Update keep polling.
	/// </summary>
	override public void SetState(STATES newState) {
		base.SetState(newState);
		switch (newState) {
		case STATES.PRE_ATTACK:
			lastPos = transform.position;
			if (AdThing.staticThis.UnityAdIsReady(false)) {
				AdShow();
				TurnOff();
			}
			else {
				// Moves the object out of play by the controller's offset while it waits, so it
				// stays alive for Update without being seen or hit. The poll timer is reset so the
				// first recheck comes a full interval later.
				transform.position += GameController.turnOffPos;
				adCheckSubTimer = 0;
			}
			break;
		case STATES.ATTACK:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Pauses for the ad before showing it. It then blasts objects within radius 30 of lastPos,
	/// records the watched ad on the current track and calls SetPunched(0) on the finish-line
	/// creeper.
	/// </summary>
	void AdShow() {
		GameController.staticGC.PauseGameAds();
		AdThing.staticThis.UnityAdShow(false);
		float bombRad = 30;
		GameController.staticGC.RaceTrackCurrent().ExplodeObjs(lastPos,bombRad);
		GameController.staticGC.RaceTrackCurrent().WatchedTVAd();
		GameController.staticGC.finishLineCreeper.SetPunched(0);
	}


	void CollideBump(Collision2D coll) {
		Rigidbody2D collRigidbody = coll.collider.attachedRigidbody;
		HorsePlayer horsePlayer = coll.collider.GetComponent<HorsePlayer>();
		if (collRigidbody != null || horsePlayer != null) {
			return;
		}
	}

	override public void OnCollisionEnter2D(Collision2D coll) {
		base.OnCollisionEnter2D(coll);
		CollideBump(coll);
	}

	void OnCollisionStay2D(Collision2D coll) {
		CollideBump(coll);
	}

	override public void HitFinishLine() {
	}

	override public void HitFinishLineTrigger() {
		TurnOff();
	}

	void CheckTryVideoFromHit() {
		if (currentState != STATES.PRE_ATTACK) {
			SetState(STATES.PRE_ATTACK);
		}

	}
	
	override public bool Smashed(GameObject smashObj, GameObject pushObj) {
		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak,0.8f);
		SaveLoadObj.savedGame.gameData.barrelsBroken++;
		
		float spawnSpreadHalf = 1;
		int chunkNum = 5;
		for (int i=0; i<chunkNum; i++) {
			Vector3 startDir = new Vector3(Random.Range(-spawnSpreadHalf,spawnSpreadHalf),Random.Range(-spawnSpreadHalf,spawnSpreadHalf),0);
			Vector3 pos = startDir + transform.position;
			FxSpawnHelp.staticThis.startDir = startDir;
			FxContainer.staticThis.tvChunkList.Spawn(pos);
		}
		
		Vector3 dirFromPush = new Vector3(0,0,0);
		if (pushObj != null) {
			dirFromPush = transform.position - pushObj.gameObject.transform.position;
		}
		
		dirFromPush.z = 0;
		Vector3 puffPos = transform.position;
		if (dirFromPush != Vector3.zero) {
			dirFromPush.Normalize();
			dirFromPush = 0.5f*dirFromPush;
			puffPos += dirFromPush;
		}

		int spawnNum = 4;
		float firstAngle = 0;
		// 360 / 4 gives 90, so roses appear at 0, 90, 180 and 270 degrees, each 0.65 units from
		// the centre.
		float addAng = (360/(float)spawnNum);
		
		for (int i = 0; i < spawnNum; i++) {
			Vector3 startDir = new Vector3(0.65f,0,0);
			
			Vector3 rotDir = Quaternion.Euler(0, 0, firstAngle) * startDir;
			Vector3 pos = transform.position+rotDir;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(pos);
			firstAngle +=addAng;
		}

		// Only a smash by a HorsePlayer leads to an ad attempt. A null smasher, as from Explode,
		// or any other object just turns the TV off.
		if (smashObj != null && smashObj.GetComponent<HorsePlayer>() != null) {
			CheckTryVideoFromHit();
		}
		else {
			TurnOff();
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

		// Passes nulls, so Smashed also spawns the roses and always takes the TurnOff branch.
		return Smashed(null,null);
	}
	

	override public void Update () {
		base.Update();
		switch (currentState) {
		case STATES.PRE_ATTACK:
			adCheckSubTimer += Time.deltaTime;
			if (adCheckSubTimer >= recheckAdReadyTime) {
				adCheckSubTimer = 0;
				// Runs only on the 0.5 s ticks. On success it breaks out early, so the timeout
				// check is skipped for that frame.
				if (AdThing.staticThis.UnityAdIsReady(false)) {
					AdShow();
					TurnOff();
					break;
				}
			}

			if (currentStateTimer >= totalCheckAdTime) {
				TurnOff();
			}
			break;
		}
	}

}
