/*
 * Dangles a carrot over a horse while the race runs, turning the horse toward 90 degrees and
 * pushing it upward. It destroys itself after its lifetime or once the track enters boss mode.
 */
using UnityEngine;

public class CarrotAttractor : MonoBehaviour
{
	float currentStateTimer;
	public HorsePlayer horsePlayer;
	public GameObject carrotArt;
	public float lifetime = 3f;

	// Use this for initialization
	void Start ()
	{
		currentStateTimer = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( GameController.staticGC.RaceRunning())
		{
			currentStateTimer += Time.deltaTime;
			// Sits three units above the horse; the carrot swings between -20 and 60 degrees while
			// the holder stays unrotated.
			transform.position = horsePlayer.transform.position + new Vector3( 0, 3f, 0);
			carrotArt.transform.eulerAngles = new Vector3( 0f, 0f, 20f + 40f*Mathf.Sin(4f * currentStateTimer));
			transform.eulerAngles = new Vector3( 0f, 0f, 0f);

			// Turns the short way around the 0/360 wrap.
			float useAngle = Mathf.LerpAngle( horsePlayer.transform.eulerAngles.z, 90f, 0.1f);
			horsePlayer.transform.eulerAngles = new Vector3( 0f,0f, useAngle);

			// Adds a constant upward force of 2 each frame while active; the timer only advances
			// while the race runs.
			horsePlayer.GetComponent<Rigidbody2D>().AddForce( new Vector2( 0f, 2f));

			if( currentStateTimer > lifetime || GameController.staticGC.RaceTrackCurrent().SpawnBossMode())
			{
				Destroy( gameObject);
			}
		}

	}
}
