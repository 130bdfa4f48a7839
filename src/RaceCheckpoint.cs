using UnityEngine;

/// <summary>
/// RaceTrack.Start overwrites checkpointIndex with this checkpoint's slot position in raceGoals.
/// </summary>
public class RaceCheckpoint : MonoBehaviour {
	public int checkpointIndex;
	public bool isFinish;
	public bool removeNoRunPlayers;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
