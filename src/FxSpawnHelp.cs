using UnityEngine;

/// <summary>
/// Shared settings read by effects as they turn on; callers set them before Spawn.
/// </summary>
public class FxSpawnHelp : MonoBehaviour {

	public static FxSpawnHelp staticThis;
	public Vector3 spawnPos;
	public Vector3 startDir;
	
	public float explodeSpeedMod = 1.0f;

	
	public float smoothDampTarget = 1.0f;
	
	public float scaleMod = 1.0f;
	
	/// <summary>
	/// Restores the modifiers to 1 but leaves startDir and spawnPos as they were.
	/// </summary>
	public void Clear()
	{
		explodeSpeedMod = 1.0f;
		
		smoothDampTarget = 1.0f;
	
		scaleMod = 1.0f;
		
	}
	
	// Use this for initialization
	void Start () {
		staticThis = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
