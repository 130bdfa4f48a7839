/*
 * A breakable straw bale. A static counter shared by all bales makes one bale in every 80 to 119
 * spawns glow and drop a gold rose instead of a red one, in single player only. Smashing it plays
 * a sound, scatters five straw chunks, drops a rose and turns the bale off. Explode adds explosion
 * effects and then goes through Smashed.
 */
using UnityEngine;

public class StrawBale : SpawnObjBase {
	
	/// <summary>
	/// Static fields are shared by every bale. They keep the default threshold of 100 until
	/// StrawInit randomizes it.
	/// </summary>
	static int strawCountDoSpecial = 100;
	static int strawMade = 0;
	
	public GameObject glowGroup;
	bool doesSpecialGold = false;
	
	public override void Start () {
		base.Start ();
		transform.eulerAngles = new Vector3(0, 0, Random.Range(-15.0f,15.0f));
	}
	
	public static void StrawInit(){
		randomizeSpecialCount();
	}
	static void randomizeSpecialCount(){
		// The integer Random.Range excludes its maximum, so the threshold is 80 to 119.
		strawCountDoSpecial = Random.Range(80,120);
	}
	public override void TurnOn(Vector3 startPos){
		base.TurnOn(startPos);
		gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
		
		// The gold state is cleared first, so a reused bale does not keep its earlier glow. When
		// the counter reaches the threshold, the counter resets and a new threshold is drawn.
		SetSpecialGold(false);
		strawMade++;
		if(strawMade >= strawCountDoSpecial){
			randomizeSpecialCount();
			strawMade = 0;
			SetSpecialGold(true);
		}
	}
	public void SetSpecialGold(bool toggle){
		// In party play both the flag and the glow are left untouched.
		if(GameController.staticGC.singlePlayer){
			doesSpecialGold = toggle;
			glowGroup.SetActive(toggle);
		}
	}
	
	public override bool Smashed(GameObject smashObj, GameObject pushObj){
		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
		
		//explode
		float randRange = 1.0f;
		for(int i=0; i<5; i++){
			Vector3 randSpeed = new Vector3(Random.Range(-randRange, randRange), Random.Range(-randRange, randRange), 0.0f);
			Vector3 randStartPos = randSpeed + transform.position;
			
			FxSpawnHelp.staticThis.startDir = randSpeed;
			FxContainer.staticThis.strawChunkList.Spawn(randStartPos);
		}
		
		//spawn rose
		Vector3 knockDir = new Vector3(0,0,0);
		// With no pusher, as when called from Explode, knockDir stays zero and the rose drops at
		// the bale's centre.
		if(pushObj != null){
			knockDir = (transform.position - pushObj.gameObject.transform.position);
		}
		knockDir.z = 0;
		Vector3 spawnPos = transform.position;
		if(knockDir != Vector3.zero){
			knockDir.Normalize();
			// The rose is pushed half a unit away from the pusher; a pusher directly below puts it
			// 0.5 above the bale.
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
	public override void HitFinishLineTrigger(){
		TurnOff();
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
	
	
	
	void Update () {
		if(GameController.staticGC.RaceRunning() && glowGroup.activeSelf == true){
			// The glow pulses between 0.9 and 1.1 scale, repeating about every 2.1 seconds.
			float scale = 0.1f*Mathf.Sin(3*Time.time) + 1;
			glowGroup.transform.localScale = new Vector3(scale,scale,1);
		}
	}
	
}
