/*
 * A breakable tobacco plant obstacle that, when turned on, shows one visual variant and advances a
 * counter shared by every plant; the plant that reaches the current threshold becomes a glowing
 * special one in single player. Smashing, exploding or any applied force breaks it into chunk
 * effects, drops a rose (gold if special) just beyond it as seen from the player, and turns it
 * off.
 */
using UnityEngine;

public class TobaccoPlant : SpawnObjBase {

	/// <summary>
	/// Threshold of TurnOn calls per special plant; it starts at 100 until TobaccoPlantsInit or a
	/// special plant re-rolls it.
	/// </summary>
	private static int tobaccoCountDoSpecial = 100;

	public GameObject[] plantList = new GameObject[4];
	public UnityEngine.GameObject glowGroup;

	private bool doesSpecialGold = false;
	/// <summary>
	/// Shared by all plants: counts TurnOn calls since the last special plant.
	/// </summary>
	private static int tobaccoPlantMade = 0;

	public TobaccoPlant () {
	}

	/// <summary>
	/// Null slots are skipped, and if sectionDistMiniIndex matches no slot every variant is hidden.
	/// </summary>
	private void RandomizePlant () {
		for(int i = 0; i < plantList.Length; i++){
			if( plantList[i] != null ){
				plantList[i].gameObject.SetActive( RaceTrackSingle.sectionDistMiniIndex == i );
			}
		}
	}

	public override void ResetRigidBody () {
		// Very high drag keeps the plant practically still when bumped.
		rigid2D.drag = 10000.0f;
		rigid2D.angularDrag = 10000.0f;
		//overrides these values instead of defaults
	}

	public static void TobaccoPlantsInit () {
		randomizeSpecialCount();
	}

	private static void randomizeSpecialCount () {
		// Integer overload with an exclusive upper bound, so the threshold falls in 80..119.
		tobaccoCountDoSpecial = Random.Range(80, 120);
	}

	public override void TurnOn (Vector3 startPos) {
		base.TurnOn(startPos);

		RandomizePlant();
		gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

		// Clears any glow from an earlier TurnOn before the counter decides.
		SetSpecialGold(false);
		tobaccoPlantMade++;
		// With a threshold of 100, the 100th TurnOn makes this plant special, zeroes the counter
		// and rolls a new threshold.
		if(tobaccoPlantMade >= tobaccoCountDoSpecial){
			randomizeSpecialCount();
			tobaccoPlantMade = 0;
			SetSpecialGold(true);
		}
	}

	public void SetSpecialGold(bool toggle) {
		// Outside single player the call does nothing, so the plant never turns gold there.
		if(GameController.staticGC.singlePlayer){
			doesSpecialGold = toggle;
			glowGroup.SetActive(toggle);
		}
	}

	public override bool Smashed (GameObject smashObj, GameObject pushObj) {
		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
		float fxDist = 1.0f;
		for (int i = 0; i < 6; i++) {
			Vector3 startDirValue = new Vector3(UnityEngine.Random.Range(-fxDist, fxDist), UnityEngine.Random.Range(-fxDist, fxDist), 0.0f);
			Vector3 startPosValue = startDirValue + gameObject.transform.position;
			FxSpawnHelp.staticThis.startDir = startDirValue;
			FxContainer.staticThis.tobaccoChunkList.Spawn(startPosValue);
		}

		Vector3 playerPos = GameController.staticGC.GetCurrentPlayer().transform.position;
		// Pushes the rose 0.5 units further from the player: player at (0,0) and plant at (0,4)
		// give a spawn point of (0,4.5); the zero check skips normalizing when they overlap.
		Vector3 goToPos = gameObject.transform.position - playerPos;
		goToPos.z = 0.0f;
		Vector3 spawnPos = gameObject.transform.position;
		if(goToPos != Vector3.zero){
			goToPos.Normalize();
			goToPos = 0.5f * goToPos;
			spawnPos += goToPos;
		}

		if(doesSpecialGold){
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRoseGold(spawnPos);
		}
		else{
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(spawnPos);
		}

		TurnOff();
		return true;
	}

	public override void SetNotIceFrozen () {
		icedFrozen = false;
		
		foreach(Transform child in transform){
			if(child != null){
				SpawnObjBase.SetNewColor(child.gameObject, Color.white);
			}
		}

		if (rigid2D != null) {
			ResetRigidBody();
		}
	}
	
	public override void SetIceFrozen () {
		if(icedFrozen == false){
			icedFrozen = true;
			
			if(rigid2D != null){
				rigid2D.angularDrag = 1000.0f;
				rigid2D.drag = 1000.0f;
			}
			
			foreach(Transform child in transform){
				if(child != null){
					SpawnObjBase.SetNewColor(child.gameObject, SpawnObjBase.icedColor);
				}
			}
		}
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

		// Explosion effects come first, then the same break path as a smash, so the rose still
		// drops.
		return Smashed(null, null);
	}
	
	public override void AddForce (Vector2 newForce) {
		// Any applied force breaks the plant instead of moving it.
		Smashed(null, null);
	}

	private void Update(){
		if(GameController.staticGC.RaceRunning() && glowGroup.activeSelf){
			float magnitude = 0.1f;
			// Glow scale swings between 0.9 and 1.1, one cycle about every 2.1 seconds.
			float scaleValue = magnitude * Mathf.Sin(3.0f * Time.time) + 1.0f;
			glowGroup.transform.localScale = new Vector3(scaleValue, scaleValue, 1.0f);
		}
	}
}
