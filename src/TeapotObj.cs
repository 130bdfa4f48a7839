/*
 * A breakable teapot that orbits a centre point, with its own gold-rose counter working like the
 * straw bale's. SetGroupInfo places a pot in its slot in a ring. Update then advances
 * rotationTimer each frame to keep it circling, until a force pushes it and the orbit stops.
 * Smashing drops a red or gold rose offset from the pusher. Pots flagged placedInLevel are
 * destroyed on TurnOff instead of going through the base turn-off.
 */
using UnityEngine;

public class TeapotObj : SpawnObjBase {
	
	static int potsCountDoSpecial = 100;
	static int potsMade = 0;
	
	float rotationTimer = 0;
	float spinRadius = 3.0f;
	float spinSpeed = 3;
	public Vector3 rotationStartPos = new Vector3();
	
	int groupIndex = 0;
	int groupCount = 1;
	
	bool windPushed = false;
	
	public GameObject glowGroup;
	public GameObject shadowArt;
	public GameObject teapotArt;
	bool doesSpecialGold = false;
	
	public override void Start () {
		base.Start ();
		transform.eulerAngles = new Vector3(0, 0, Random.Range(-15.0f,15.0f));
	}
	
	public static void TeapotInit(){
		randomizeSpecialCount();
	}
	static void randomizeSpecialCount(){
		potsCountDoSpecial = Random.Range(80,120);
	}

	public override void TurnOn(Vector3 startPos){
		base.TurnOn(startPos);
		windPushed = false;
		// The orbit centre set here is the point SetGroupInfo and Update circle around.
		rotationStartPos = startPos;
		currentStateTimer = 0;
		gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
		
		
		SetSpecialGold(false);
		potsMade++;
		if(potsMade >= potsCountDoSpecial){
			randomizeSpecialCount();
			potsMade = 0;
			SetSpecialGold(true);
		}
	}
	public void SetGroupInfo(int newIndex, int newGroupCount, float newSpinRadius, int spinDir){
		groupIndex = newIndex;
		groupCount = newGroupCount;
		spinRadius = newSpinRadius;
		
		//if trying to get smoothly around a circle, each spin speed should get to the start pos at the same time
		float distance1 = (2 * Mathf.PI * spinRadius);
		float distance2 = (2 * Mathf.PI * spinRadius);
		// The two distances are equal, so spinSpeed is 1 (or −1 below): one radian per second,
		// about 6.28 seconds per lap whatever the radius.
		spinSpeed = distance2 / distance1;
		
		if(spinDir < 0){
			spinSpeed = -spinSpeed;
		}
		
		//set rotation timer to group index positions in circle
		float adjustedGC = groupCount + 0.001f;
		// The spacing is a full turn over the count, whatever the radius: 4 pots sit about 1.57
		// radians apart. The extra 0.001 keeps a zero count from dividing by zero.
		float rotDiff = (2 * Mathf.PI) / adjustedGC;
		// Because the angle is spinSpeed times this timer, a reversed ring mirrors the slots:
		// index 1 of 4 sits at about −1.57 radians.
		rotationTimer = groupIndex * rotDiff;
		//spin direction
		transform.localScale = new Vector3(spinDir>0?1:-1,1,1);
		
		
		//now set position
		transform.position = new Vector3(rotationStartPos.x + spinRadius * Mathf.Cos(spinSpeed*rotationTimer), rotationStartPos.y + spinRadius * Mathf.Sin(spinSpeed*rotationTimer), rotationStartPos.z);
	}
	
	public void SetSpecialGold(bool toggle){
		if(GameController.staticGC.singlePlayer){
			doesSpecialGold = toggle;
			glowGroup.SetActive(toggle);
		}
	}
	
	public override bool Smashed(GameObject smashObj, GameObject pushObj){
		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioTeapotBreak);
		
		//explode
		float randRange = 1.0f;
		for(int i=0; i<5; i++){
			Vector3 randSpeed = new Vector3(Random.Range(-randRange, randRange), Random.Range(-randRange, randRange), 0.0f);
			Vector3 randStartPos = randSpeed + transform.position;
			
			FxSpawnHelp.staticThis.startDir = randSpeed;
			FxContainer.staticThis.teapotChunkList.Spawn(randStartPos);
		}
		
		//spawn rose
		Vector3 knockDir = new Vector3(0,0,0);
		if(pushObj != null){
			knockDir = (transform.position - pushObj.gameObject.transform.position);
		}
		knockDir.z = 0;
		Vector3 spawnPos = transform.position;
		if(knockDir != Vector3.zero){
			knockDir.Normalize();
			knockDir = 0.5f * knockDir;
			spawnPos += knockDir;
		}
		
		if(doesSpecialGold){
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRoseGold(spawnPos);
		}else{
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(spawnPos);
		}
		TurnOff();
		
		return true;
	}
	
	public override void TurnOff(){
		// The ring spawner sets placedInLevel on every pot it creates, so those pots are destroyed
		// here rather than deactivated.
		if(placedInLevel){
			Destroy(gameObject);
			return;
		}
		base.TurnOff();
	}
	
	public override bool Explode(){
		ExplodeIced();
		float randRange = 1.0f;
		for(int i=0; i<4; i++){
			Vector3 randSpeed = new Vector3(Random.Range(-randRange, randRange), Random.Range(-randRange, randRange), 0.0f);
			Vector3 randStartPos = randSpeed + transform.position;
			
			FxSpawnHelp.staticThis.startDir = randSpeed;
			FxContainer.staticThis.explosionList.Spawn(randStartPos);
		}
		
		return Smashed(null, null);
	}
	
	public override void AddForce(Vector2 newForce){
		base.AddForce(newForce);
		// Once any force is applied, Update stops writing the orbit position, so the pot is left
		// to move from the push.
		windPushed = true;
	}
	
	void Update () {
		// A frozen pot neither pulses nor orbits. Its timer pauses, so it resumes from the same
		// angle after thawing.
		if(GameController.staticGC.RaceRunning() && icedFrozen == false){
			if(glowGroup.activeSelf == true){
				float scale = 0.1f*Mathf.Sin(3*Time.time) + 1;
				glowGroup.transform.localScale = new Vector3(scale,scale,1);
			}
			if(windPushed == false){
				rotationTimer += Time.deltaTime;
				transform.position = new Vector3(rotationStartPos.x + spinRadius * Mathf.Cos(spinSpeed*rotationTimer), rotationStartPos.y + spinRadius * Mathf.Sin(spinSpeed*rotationTimer), rotationStartPos.z);
			}
		}
	}
}
