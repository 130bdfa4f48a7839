using UnityEngine;

/// <summary>
/// Holds only a HUD alpha value for other scripts to read.
/// </summary>
public class PartyPauseHelper : MonoBehaviour
{
	public float hudAlpha = 1f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
