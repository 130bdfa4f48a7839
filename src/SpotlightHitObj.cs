/*
 * A spawned hazard that circles its spawn point on a flattened ellipse while a separate top piece
 * turns to face along the line from this object to the top. Touching it during a race hurts a
 * horse player's roses unless it is ice-frozen. TurnOn records the centre point, creates the top
 * piece the first time and reuses it afterward, and picks a random starting phase. Update then
 * advances the timer that drives the orbit. Explode spawns four explosion effects and four roses,
 * then turns off.
 */
using UnityEngine;

public class SpotlightHitObj : SpawnObjBase {
	
	public GameObject spotlightTopCopy;
	private GameObject spotlightTop;
	
	public float moveRadius = 3.0f;
	public float moveSpeed = 0.25f;
	
	private bool clockwise;
	private Vector3 startingPos;
	
	
	public override void TurnOn(Vector3 startPos){
		base.TurnOn(startPos);
		
		startingPos = startPos;
		
		if(spotlightTop == null){
			// The top is cloned only on the first TurnOn and kept for later ones, parented beside
			// this object rather than under it.
			spotlightTop = Instantiate(spotlightTopCopy, spotlightTopCopy.transform.position, Quaternion.identity);
			spotlightTop.transform.parent = transform.parent;
		}
		spotlightTop.gameObject.SetActive(true);
		
		// The x position is fixed at 5 whatever the spawn point; only y and z follow startPos.
		spotlightTop.transform.position = new Vector3(5.0f, startPos.y+5, startPos.z-1.1f);
		spotlightTop.transform.localScale = new Vector3(-1,1,1);
		
		// A random timer gives a random start angle; with moveSpeed 0.25, a timer of 4 starts the
		// orbit at 1 radian.
		currentStateTimer = Random.Range(0.0f, 5.0f);
		clockwise = Random.Range(0,2) == 0 ? true : false;
	}
	public override void SetIceFrozen(){
		base.SetIceFrozen();
		if(spotlightTop != null){
			SetNewColor(spotlightTop.gameObject, SpawnObjBase.icedColor);
		}
	}
	public override void SetNotIceFrozen(){
		base.SetNotIceFrozen();
		if(spotlightTop != null){
			SetNewColor(spotlightTop.gameObject, Color.white);
		}
	}
	public override void TurnOff(){
		base.TurnOff();
		if(spotlightTop != null){
			spotlightTop.gameObject.SetActive(false);
		}
	}
	
	
	//rose hurt
	private void OnTriggerStay2D(Collider2D other){
		if(other == null || other.gameObject == null || GameController.staticGC.RaceRunning() == false){
			return;
		}
		HorsePlayer hp = other.GetComponent<HorsePlayer>();
		
		if(hp != null && IsIcedFrozen() == false){
			hp.RoseHurt();
		}
	}
	
	public override void Update () {
		base.Update ();
		
		if(GameController.staticGC.RaceRunning() == true && icedFrozen == false && currentState != STATES.OFF && GameController.staticGC.GamePaused() == false){
			currentStateTimer += Time.deltaTime;
			// The ellipse is moveRadius wide and half as tall; with radius 3, x swings ±3 and y
			// ±1.5 around startingPos.
			if(GameController.staticGC.RaceRunning() == true){
				//parametric spin
				transform.position = new Vector3(moveRadius * Mathf.Cos(moveSpeed*currentStateTimer), 0.5f * moveRadius * Mathf.Sin(moveSpeed*currentStateTimer), 0) + startingPos;
				// The top's z rotation is the angle of the vector from this object to the top, so
				// it turns to follow the orbit.
				Vector3 toTop = spotlightTop.transform.position - transform.position;
				spotlightTop.transform.eulerAngles = new Vector3(0,0,Mathf.Rad2Deg * Mathf.Atan2(toTop.y, toTop.x));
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
		
		int roseSpawnCount = 4;
		float angle = 0.0f;
		// Four roses at 90° steps land 0.65 units right, above, left and below the centre.
		float angleChange = 360.0f/roseSpawnCount;
		for(int i=0; i<roseSpawnCount; i++){
			Vector3 diff = new Vector3(0.65f, 0, 0);
			Vector3 diffRotated = Quaternion.Euler(0,0,angle) * diff;
			Vector3 spawnPos = transform.position + diffRotated;
			
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(spawnPos);
			angle += angleChange;
		}
		
		TurnOff();
		
		return true;
	}
}
