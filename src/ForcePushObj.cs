/*
 * Pushes players without the flying power away from this object on every physics step they stay
 * inside its trigger while the race runs.
 */
using UnityEngine;

public class ForcePushObj : MonoBehaviour {

	public float pushMag = 1.0f;
	public static float pushMagBasic = 15f;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if(GameController.staticGC.RaceRunning() && other != null)
		{
			HorsePlayer hP = other.GetComponent<HorsePlayer>();
			if(hP != null)
			{
				if(!hP.FlyingPowerActive())
				{
					
					Vector3 pushDir = hP.gameObject.transform.position - transform.position;
					
					// Zero distance has no direction, so there is no push. Direction (1,0) becomes
					// (1,0.4), then (0.7,0.4), then (10.5,6) with pushMag 1.
					if(pushDir.magnitude > 0)
					{
						pushDir.Normalize();
						pushDir.y += 0.4f;
						pushDir.x *= 0.7f;
						pushDir = pushMag * pushMagBasic * pushDir;

						hP.AddForce(pushDir);
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
