/*
 * A power item that pushes itself with a random force while the race runs, reverses its horizontal
 * push on collisions, and drops a single rose every quarter second, up to 20 roses.
 */
using UnityEngine;


public class RoseBounceItem : PowerItemBase
{

	Rigidbody2D rigid2D;

	public static int roseGetAmount=20;	

	static float roseTimeMax = 0.25f;
	float roseTimer;
	static int makeCountMax = 20;
	int makeCount;
	static float bounceTimeMax = 2.0f;
	float bounceTimer;
	float driveSpeed=8;
	float driveSpeedX=8;
	float driveSpeedY=2;


	void Start ()
	{
		rigid2D = GetComponent <Rigidbody2D> ();
		// The horizontal push ranges from 35 to 60 and the vertical from -10 to 40.
		// Random.Range(0, 2) returns 0 or 1, a coin flip for the x direction.
		driveSpeedX = 5*Random.Range (7f, 12f);
		driveSpeedY = 5* Random.Range (-2f, 8f);
		if (Random.Range (0, 2) == 0) {
			driveSpeedX = -driveSpeedX;
		}
		makeCount = 0;
	}


	
	public override void UseObject(HorsePlayer horsePlayer)
	{
		horsePlayer.UseRoseBounce ();
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		// Flips at most once every two seconds, so touching several colliders together does not
		// reverse it back and forth. The timer starts at 0, so the first hit flips.
		if (bounceTimer <= 0) {
			driveSpeedX = -driveSpeedX;
			bounceTimer = bounceTimeMax;
		}
	}
	
	
	
	public override void Update ()
	{
		
		base.Update ();
		if (GameController.staticGC.RaceRunning () == false)
			return;
		bounceTimer -= Time.deltaTime;
		Vector2 force = new Vector3 (driveSpeedX * Time.deltaTime, driveSpeedY * Time.deltaTime);

		rigid2D.AddForce (force);
		
		roseTimer += Time.deltaTime;
		if (roseTimer > roseTimeMax && makeCount < makeCountMax) {
			roseTimer = 0;
			makeCount ++;
			GameController.staticGC.RaceTrackCurrent ().SpawnSingleRose (transform.position);

		}
		

	
	}
}
