/*
 * A pool of up to ten road bumpers that appear below the camera, trail it upward during a race,
 * and spin away when bumped. CleanUp fills any empty pool slots with copies parented under an
 * owner object and turns every slot off; SpawnBumper then reuses the first inactive one. Each
 * bumper runs a state machine in Update, only while the race runs and it is active. ACTIVE pulls
 * it toward the camera and pulses its art, HELP takes over near the finish line, and BUMPED spins
 * it while it drifts down for two seconds before it turns off. Boss mode on the current track
 * bumps a bumper in ACTIVE or HELP.
 */
using UnityEngine;


public class RoadBumper : MonoBehaviour
{


	bool activeObj;

	enum STATES
	{
		ACTIVE,
		HELP,
		BUMPED,

	}


	STATES currentState;
	float currentStateTimer;
	float spinSpeed = 240;
	float spinBackSpeedY=-3;
	float finishLineCheckY = 4;
	float helpTime = 2.0f;

	public GameObject guyBumper;

	float startX;

	/// <summary>
	/// A fixed pool of ten. CleanUp must run before SpawnBumper, because SpawnBumper dereferences
	/// every slot it checks.
	/// </summary>
	public static RoadBumper[] bumpersWorking  = new RoadBumper[10];

	/// <summary>
	/// Spawned bumpers sit 3 units below the requested point, and ACTIVE keeps them no more than 3
	/// below the camera's y. HELP uses 0, which lets them rise to camera height.
	/// </summary>
	static float bumperPosOffsetY = 3;
	static float bumperPosOffsetXHelp = 0;

	void Start ()
	{

	}

	void SetState (STATES newState)
	{
		currentState = newState;
		currentStateTimer = 0.0f;

	}

	public static void SpawnBumper (Vector3 newPos)
	{
		// Takes only the first free slot; when all ten are active, the request is dropped.
		for (int i = 0; i < bumpersWorking.Length; i++) {
			if (bumpersWorking [i].ActiveObj () == false) {
				bumpersWorking [i].TurnOn (newPos);
				break;
			}
		}
	}

	public static void CleanUp (RoadBumper roadBumperCopy, GameObject ownerObj)
	{
		for (int i = 0; i < bumpersWorking.Length; i++) {
			if (bumpersWorking [i] == null) {
				// Each new copy is offset 0.05 up and 0.001 toward negative z per index, so slot 4
				// sits 0.2 higher and 0.004 nearer than slot 0.
				Vector3 newPos = new Vector3 (ownerObj.transform.position.x, ownerObj.transform.position.y + i * 0.05f,
					                 ownerObj.transform.position.z - i * 0.001f);
				bumpersWorking [i] = GameObject.Instantiate (roadBumperCopy, newPos, Quaternion.identity);
				bumpersWorking [i].transform.eulerAngles = new Vector3 (0, 0, 0);
			}
			// Every slot, new or existing, is re-parented and turned off, so CleanUp also resets a
			// pool that is in use.
			bumpersWorking [i].transform.parent = ownerObj.transform;
			bumpersWorking [i].TurnOff ();
		}
	}


	public bool ActiveObj ()
	{
		return activeObj;
	}

	public void TurnOff ()
	{
		// Move me far away
		transform.position = transform.position + new Vector3 (0, 20, 0);
		activeObj = false;
		gameObject.SetActive (false);
	}

	public void TurnOn (Vector3 startPos)
	{

		startPos.y -= bumperPosOffsetY;
		transform.position = startPos;
		// startX pins the horizontal position: the chase in ACTIVE and HELP changes only y and
		// snaps x back to this value.
		startX = startPos.x;
		activeObj = true;
		gameObject.SetActive (true);
		transform.eulerAngles = new Vector3 (0, 0, 0);
		SetState (STATES.ACTIVE);
	}

	void Update ()
	{
		if (GameController.staticGC.RaceRunning () == true && activeObj == true) {
			currentStateTimer += Time.deltaTime;

			switch (currentState) {

			case STATES.ACTIVE:

				{

					// Uses real time since startup, so every bumper pulses in step whatever the
					// time scale, with y scale running from 0.7 to 1.3.
					float guyScaleY = 1 + 0.3f * Mathf.Sin (Time.realtimeSinceStartup);
					guyBumper.transform.localScale = new Vector3 (1, guyScaleY, 1);

					// Chase the bumper back!, but don't let go past the finish line
					float yMin = GameController.staticGC.camera2D.transform.position.y - bumperPosOffsetY;
					if (yMin > transform.position.y) {
						// Moves 5% of the gap each frame, so a bumper at 0 with a target of 10
						// moves to 0.5, and the catch-up speed depends on frame rate.
						float newMoveY = Mathf.Lerp (transform.position.y, yMin, 0.05f);
						transform.position = new Vector3 (startX, newMoveY, transform.position.z);

					}


					// If we are close to the finish, switch the bumper to help
					if (GameController.staticGC.finishLineCreeper.transform.position.y >= transform.position.y - finishLineCheckY) {
						// Setup help case
						SetState (STATES.HELP);
					} else if (GameController.staticGC.RaceTrackCurrent ().SpawnBossMode () == true) {
						PlayerBumped ();
					}


					break;
				}

			case STATES.HELP:
				{
					// Chase the bumper back!, but don't let go past the finish line
					float yMin = GameController.staticGC.camera2D.transform.position.y - bumperPosOffsetXHelp;
					if (yMin > transform.position.y) {
						float newMoveY = Mathf.Lerp (transform.position.y, yMin, 0.05f);
						transform.position = new Vector3 (startX, newMoveY, transform.position.z);
						
					}
					if (GameController.staticGC.RaceTrackCurrent ().SpawnBossMode () == true) {
						PlayerBumped ();
					}
					// HELP lasts at least two seconds, and it goes back to ACTIVE only if the
					// finish line is then more than 4 below the bumper again.
					if (currentStateTimer > helpTime) {
						if (GameController.staticGC.finishLineCreeper.transform.position.y < transform.position.y - finishLineCheckY) {
							SetState (STATES.ACTIVE);
						}
					}
					break;
				}

			case STATES.BUMPED:
				{

					// Falls 3 units per second and turns 240 degrees per second, so in the two
					// seconds before TurnOff it drops 6 units and turns 480 degrees.
					gameObject.transform.position = 
					new Vector3 (gameObject.transform.position.x, 
					                      gameObject.transform.position.y + spinBackSpeedY * Time.deltaTime,
					                      gameObject.transform.position.z);
					gameObject.transform.eulerAngles = 
					new Vector3 (0, 0, transform.eulerAngles.z + spinSpeed * Time.deltaTime);
					if (currentStateTimer > 2) {
						TurnOff ();
					}
					break;
				}
			}
		}
	}

	public void PlayerBumped ()
	{
		// Repeat calls while already bumped leave the two-second timer running instead of
		// restarting it.
		if (currentState != STATES.BUMPED) {
			SetState (STATES.BUMPED);
		}
	}

}
