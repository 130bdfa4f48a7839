/*
 * Once turned on, a snow storm follows the current player for 15 seconds. Every 0.1 seconds it
 * spawns snowflake effects above the player and ices nearby objects, then at the end it explodes
 * objects and switches off. Start stores the instance in staticThis and hides it, so TurnOn must
 * be called to begin a storm.
 */
using UnityEngine;

public class SnowStorm : MonoBehaviour 
{
	float lifetime;

	float stormLifetimeMax = 15f;
	public static SnowStorm staticThis;

	float dustSpawnTime = 0.5f;

	const float dustSpawnTimeMax = 0.1f;
	// Use this for initialization
	void Start () 
	{
		staticThis = this;
		gameObject.SetActive(false);
	}
	
	public void TurnOn()
	{
		gameObject.SetActive(true);
		
		lifetime = stormLifetimeMax;
		
		// Zero makes the first Update spawn at once.
		dustSpawnTime = 0f;
	}

	public void TurnOff()
	{
		if (gameObject.activeSelf)
		{
			lifetime = 0f;
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		float size = 13f;
		
		lifetime -= Time.deltaTime;
		
		if (lifetime>0f)
		{
			dustSpawnTime -= Time.deltaTime;
			
			if (dustSpawnTime <= 0f)
			{
				dustSpawnTime = dustSpawnTimeMax;
				
				transform.position = GameController.staticGC.GetCurrentPlayer().transform.position;
				
				Vector3 FxVec = new Vector3( 0.2f, -1f, 0f);
				// Flakes appear 10 to 12 units above the player and up to 4 units to either side,
				// scaled 0.75 to 3.
				Vector3 FxStartVec = new Vector3( UnityEngine.Random.Range(-4f,4f), UnityEngine.Random.Range(10f,12f), -0.0f);
				Vector3 fxPos = FxStartVec + transform.position;
				FxSpawnHelp.staticThis.startDir = FxVec;
				FxSpawnObj tempFx = FxContainer.staticThis.snowflakeChunkList.Spawn( fxPos );
				
				if (tempFx != null)
				{
					float scFx = Random.Range( .75f, 3f );
					tempFx.transform.localScale = new Vector3( scFx, scFx, 1f );
				}
				
				ObjSpawner.pushType = ObjSpawner.PUSH_TYPE.RADIUS;
				GameController.staticGC.RaceTrackCurrent().IceObjs( transform.position, size );
			}
		}
		else
		{
			// When time runs out, ExplodeObjs gets the same position and size used for icing.
			GameController.staticGC.RaceTrackCurrent().ExplodeObjs( transform.position, size );
			TurnOff();
		}
		
		
	}
}
