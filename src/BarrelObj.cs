/*
 * A breakable barrel spawned through SpawnObjBase. A static counter tallies barrels turned on, and
 * in single player, once it reaches a random threshold, that barrel becomes a glowing special that
 * drops a gold rose instead of a normal one. Smashing plays a sound, counts the break in saved
 * data, spawns debris and a rose, then turns the barrel off. Explode adds explosion effects and
 * ExplodeIced before smashing.
 */
using UnityEngine;

public class BarrelObj : SpawnObjBase 
{

	/// <summary>
	/// Static, so the count and threshold are shared by all barrels; until BarrelsInit runs, the
	/// threshold is 100.
	/// </summary>
	static int barrelsMade = 0;
	static int barrelCountDoSpecial = 100;
	public GameObject glowGroup;
	bool doesSpecialGold = false;

	//	BAR SPAWN HELP  ---------------------------
	public static void BarrelsInit()
	{
		randomizeSpecialCount();
	}

	static void randomizeSpecialCount()
	{
		// With int arguments Range excludes the max, so the threshold is 80 to 119.
		barrelCountDoSpecial = UnityEngine.Random.Range(80,120);
	}

	public override void TurnOn(Vector3 startPos)
	{
		base.TurnOn(startPos);

		// reset barrel startup
		this.gameObject.transform.eulerAngles = new Vector3(0f,0f,0f);
		SetSpecialGold(false);

		// increment barrel count
		barrelsMade++;
		// The counter still climbs in multiplayer but only resets and marks a special in single
		// player.
		if(barrelsMade >= barrelCountDoSpecial && GameController.staticGC.singlePlayer == true)
		{
			randomizeSpecialCount();
			barrelsMade = 0;
			SetSpecialGold(true);
		}

	}

	// handles turning the special on and off
	public void SetSpecialGold(bool toggle)
	{
		// Outside single player this does nothing, so doesSpecialGold keeps its last value.
		if(GameController.staticGC.singlePlayer == true)
		{
			doesSpecialGold = toggle;
			if(glowGroup != null)
				glowGroup.SetActive(toggle);
		}
	}

	// sets you off hitting another object
	public override bool Smashed(GameObject smashObj, GameObject pushObj)
	{

		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
		SaveLoadObj.savedGame.gameData.barrelsBroken++;

		float dim = 1f;
		for(int i =0; i< 6; i++)
		{

			Vector3 dir =  new Vector3(UnityEngine.Random.Range(-dim,dim),UnityEngine.Random.Range(-dim,dim),0f);
			Vector3 spawnPos = dir + this.transform.position;
			FxSpawnHelp.staticThis.startDir = dir;
			FxContainer.staticThis.barrelBreakList.Spawn(spawnPos);
		}

		// spawn a rose coming out the side
		Vector3 hop = this.transform.position - (GameController.staticGC.GetCurrentPlayer().transform.position);
		hop.z = 0;
		Vector3 endPos = this.transform.position;

		if(hop != Vector3.zero)
		{
			hop.Normalize();
			hop = 0.5f * hop;
			endPos += hop;
		}

		if(doesSpecialGold == true)
		{
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRoseGold(endPos);	
		}
		else
		{
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(endPos);
		}

		TurnOff();
		
		return true;
	}

	// sets you off hitting another object
	public override bool Explode()
	{

		// MAKE LOTS OF FX
		float dim = 1f;
		for(int i =0; i< 4; i++)
		{
			// set fx attributes
			Vector3 dir =  new Vector3(UnityEngine.Random.Range(-dim,dim),UnityEngine.Random.Range(-dim,dim),0f);
			Vector3 spawnPos = dir + this.transform.position;
			FxSpawnHelp.staticThis.startDir = dir;
			FxContainer.staticThis.explosionList.Spawn(spawnPos);

		}

		ExplodeIced();

		// Smashed ignores both arguments, so this reuses its sound, stat, debris and rose drop.
		return Smashed(null,null);
	}

	void Update() 
	{
		if(GameController.staticGC.RaceRunning() == true)
		{
			if(glowGroup != null && glowGroup.activeSelf == true)
			{
				// The glow pulses between scale 0.9 and 1.1.
				float scale = 0.1f * Mathf.Sin(3f * Time.time) + 1f;
				glowGroup.transform.localScale = new Vector3(scale,scale,1f);
			}
		}
	}
}
