using UnityEngine;

/// <summary>
/// Shifts the object by device tilt around its starting position, with a fixed z.
/// </summary>
public class TiltObj : MonoBehaviour {
	
	public float zPos = 0.0f;
	Vector3 offset = new Vector3();
	public float magnifyOffset = 1.0f;
	
	Vector3 accTarget = new Vector3();
	
	// Use this for initialization
	void Start () {
		offset = transform.position;
		offset.z = zPos;
	}
	
	// Update is called once per frame
	void Update () {
		// Easing halfway toward the new reading each frame smooths out accelerometer jitter.
		accTarget = Vector3.Lerp(accTarget, Input.acceleration, 0.5f);
		
		transform.position = new Vector3(offset.x + magnifyOffset * accTarget.x, offset.y + magnifyOffset * accTarget.y, offset.z);
	}
}
