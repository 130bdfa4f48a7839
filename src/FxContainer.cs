/*
 * Holds the scene's effect pools, one FxSpawnList per effect kind, and publishes itself through
 * staticThis so other code can call FxContainer.staticThis.someList.Spawn(pos).
 */
using UnityEngine;

public class FxContainer : MonoBehaviour {

	public static FxContainer staticThis;
		
	public FxSpawnList barrelBreakList;
	
	public FxSpawnList explosionList;
	
	public FxSpawnList iceChunkList;
	
	public FxSpawnList dirtChunkList;
	
	public FxSpawnList strawChunkList;
	
	public FxSpawnList tobaccoChunkList;
	
	public FxSpawnList roseHurtList;
	
	public FxSpawnList teapotChunkList;
	
	public FxSpawnList twoXSpawnList;
	
	public FxSpawnList tvChunkList;
	
	public FxSpawnList sandDustChunkList;
	
	public FxSpawnList featherWhiteList;
	
	public FxSpawnList featherBlackList;
	
	public FxSpawnList soundWaveList;
	
	public FxSpawnList snowflakeChunkList;
	public FxSpawnList snowflakeSmallChunkList;
	
	public FxSpawnList snowballChunkList;
	
	public FxSpawnList snowThrowList;
	
	// Use this for initialization
	void Start () {
		// Set only in Start, so staticThis is null until this runs.
		staticThis = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
