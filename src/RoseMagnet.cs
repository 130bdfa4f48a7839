/*
 * A magnet attached to a horse that pulls roses. Its trigger circle catches roses, sets each one
 * to move toward the horse, and aims the magnet art at the latest one. SetSize sets the trigger
 * radius and the art's orbit distance, then starts aiming. Update moves things only while the race
 * runs: SPINNING rotates the whole object, and AIMING places the art on a circle around the
 * magnet, facing the target.
 */
using UnityEngine;


public class RoseMagnet : MonoBehaviour
{
	enum    STATES
	{
		OFF,
		SPINNING,
		AIMING
	}


	public  HorsePlayer horseParent;
	public GameObject artMagnet;
	STATES currentState;
	float currentStateTimer;
	Vector2 aimDir2;
	float magnetDist = 2.0f;
	Vector3 targetRosePos;
	float spinSpeed = 100;

	void Start ()
	{
		SetState (STATES.OFF);
		
	}
	
	public void ToggleArt (bool toggle)
	{
		artMagnet.SetActive (toggle);
	}
	
	void SetState (STATES newState)
	{
		currentState = newState;
		currentStateTimer = 0.0f;
		
	}

	public void SetSize (float newSize)
	{
		GetComponent <CircleCollider2D>().radius=newSize;
		// Keeps the art 0.5 inside the trigger's edge, so a radius of 3 puts the art 2.5 from the
		// centre.
		magnetDist = newSize - 0.5f;
		// Until a rose is caught, the art aims one unit to the right of the horse.
		targetRosePos = horseParent.transform.position + new Vector3(1,0,0);
		SetState (STATES.AIMING);

	}


	void OnTriggerEnter2D (Collider2D other)
	{
		if (other == null || other.gameObject == null || !GameController.staticGC.RaceRunning ())
			return;
		
		RoseCollect rc = other.GetComponent <RoseCollect> ();
		if (rc != null) {
			// Set rose to go follow player for a while
			rc.SetAttract (horseParent.gameObject);
			targetRosePos = rc.transform.position;
			SetState (STATES.AIMING);


		}
	}
	void Update ()
	{
		if (GameController.staticGC.RaceRunning ()) {
			currentStateTimer += Time.deltaTime;

			switch (currentState) {
			case STATES.SPINNING:
				{
					// spin by itself
					gameObject.transform.eulerAngles = new Vector3 (0, 0, transform.eulerAngles.z + spinSpeed * Time.deltaTime);
					break;
				}

			case STATES.AIMING:
				{
					// Aim at rose
					Vector2 rightDir = new Vector2 (1, 0);
					Vector2 target = new Vector2 (targetRosePos.x -transform.position.x, targetRosePos.y-transform.position.y);
					// A target exactly on the magnet is skipped, because a zero vector has no
					// direction to normalize.
					if (target != Vector2.zero) {
						target.Normalize ();

						// Signed, so a rose below points the art down.
						artMagnet.transform.eulerAngles = new Vector3 (0, 0, target.y < 0 ? -Vector2.Angle (rightDir, target) : Vector2.Angle (rightDir, target));
						// The art's world position is the magnet's position plus the unit
						// direction times magnetDist.
						Vector3 newPos = new Vector3 (magnetDist * target.x, magnetDist * target.y, 0);
						artMagnet.transform.position = newPos + transform.position;
					}

					break;
				}
			}
		}
	}
}
