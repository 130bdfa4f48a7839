using UnityEngine;

/// <summary>
/// Claw that swings out around its rider, growing and then shrinking, destroying any spawn object
/// it touches and exploding objects nearby at the end.
/// </summary>
public class BearClawObj : MonoBehaviour 
{
	public GameObject clawArtLeft;
	public GameObject clawArtRight;
	public HorsePlayer ownerHorse;

	static float startSwingDist = 2f;
	static float endSwingDist = 4f;
	float startSwingAngle;
	float endSwingAngle = 120f;

	float swingDist;
	float swingAngle;
	float swingTime;
	static float swingTimeMax = 0.5f; //total time it'll chomp
	static float swingTimeMid = 0.4f; //total time it'll chomp

	static float startScale = 1f;
	static float midScale = 4f;
	static float endScale = 0.1f;

	void Start() 
	{		
	
	}

	//	MISC  ------------------------------
	public void SetClaw(bool leftSide)
	{
		if(leftSide == true)
		{
			clawArtLeft.gameObject.SetActive(true);
			clawArtRight.gameObject.SetActive(false);
			// Sets the start and end swing angles for each side; the rider's facing is added to
			// both during the swing.
			startSwingAngle = 200;
			endSwingAngle = 60f;
		}
		else
		{
			clawArtLeft.gameObject.SetActive(false);
			clawArtRight.gameObject.SetActive(true);
			startSwingAngle = -20;
			endSwingAngle = 120f;
		}
	}

	public void TurnOff()
	{
		Object.Destroy(this.gameObject);
	}
	
	//	COLLISION  ---------------------------
	void OnTriggerEnter2D( Collider2D other )
	{
		if(other == null || other.gameObject == null || GameController.staticGC.RaceRunning() == false)
			return;

		SpawnObjBase ownerObj = other.GetComponent<SpawnObjBase>();
		if(ownerObj != null)
		{
			// destroys and then causes explosion
			ownerObj.Explode();
		}
	}
	
	//	UPDATE  ------------------------------
	void Update () 
	{
		if(GameController.staticGC.RaceRunning() == true)
		{
			if(ownerHorse !=null )
			{
				// find Y pos of swing

				// find how far depending on your place on the start and end
				float swingPierce = swingTime/swingTimeMax;
				
				//how far outwards will the swing go?
				float currentSwingDist = Mathf.Lerp(startSwingDist, endSwingDist, swingPierce);
				
				//right or left determine swings
				float currentSwingAngle = Mathf.Lerp(startSwingAngle, endSwingAngle, swingPierce) + ownerHorse.transform.localEulerAngles.z - 90f;
					
				Vector3 swingDir0 = new Vector3(currentSwingDist, 0f,0f);
				this.transform.position = Quaternion.Euler(0,0,currentSwingAngle) * swingDir0  + ownerHorse.transform.position;
				this.transform.localEulerAngles = new Vector3(0,0,currentSwingAngle);
				
				//how big should the mouth be?
				if(swingTime<swingTimeMid)
				{
					swingPierce = swingTime/swingTimeMid;
					
					float currentScale = Mathf.Lerp(startScale, midScale, swingPierce);
					this.transform.localScale = new Vector3(currentScale,currentScale,1f);
				}
				else
				{
					swingPierce = ( swingTime-swingTimeMid)/ (swingTimeMax-swingTimeMid);
					
					float currentScale = Mathf.Lerp(midScale, endScale, swingPierce);
					this.transform.localScale = new Vector3(currentScale,currentScale,1f);
				}
				
				// Advances by the rider's scaled deltaTime, so the swing length follows that scale.
				swingTime += ownerHorse.GetScaledDeltaTime();
				if(swingTime>=swingTimeMax)
				{
					// if an explosion lands - break barrels - play sound
					if(GameController.staticGC.RaceTrackCurrent().ExplodeObjs(this.transform.position,3))
					{
						GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
						GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion, 0.6f);
					}
					
					// turn off claw
					TurnOff();
				}
			}
			else
			{
				// A claw with no rider removes itself.
				TurnOff();
			}
		}
	}
}
