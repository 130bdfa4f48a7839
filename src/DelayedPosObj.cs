using UnityEngine;

/// <summary>
/// Trails parentObj by updateMax-1 frames: keeps the last updateMax positions and sits at the
/// oldest, so 10 gives 9 frames. Until the buffer fills it sits at the origin.
/// </summary>
public class DelayedPosObj : MonoBehaviour 
{
	public GameObject parentObj;
	float[] posX;
	float[] posY;
	public int updateMax = 10;
	
	void Start()
	{
		this.posX = new float[updateMax];
		this.posY = new float[updateMax];
	}
	
	void Update ()
	{
		// An updateMax of 0 leaves it never moving.
		if (this.posX.Length>0){
			for (int i=this.posX.Length-1; i>0; i--){
				posX[i] = posX[i-1];
				posY[i] = posY[i-1];
			}
			posX[0] = parentObj.gameObject.transform.position.x;
			posY[0] = parentObj.gameObject.transform.position.y;
			// Shown and hidden with the parent through its renderers: an inactive follower would
			// get no Update to turn itself back on.
			foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = parentObj.activeSelf;
			gameObject.transform.position = new Vector3(posX[posX.Length-1],
				posY[posY.Length-1], parentObj.gameObject.transform.position.z);
		}
	}
}
