/*
 * Handles dirt clods that scatter around a point at track start and shrink away once hit. A
 * respawner clod waits in INIT until StartTrack moves it to SPAWN_OTHERS. On its next Update it
 * clones itself spawnDirtCount times in a ring around its original position, then parks 100 units
 * above that spot. Other clods go from INIT to ACTIVE with a random rotation. A collision while
 * ACTIVE starts HIT, puffs dust, and shrinks the clod to nothing over three seconds before
 * destroying it. DestroyNewSpawn removes a non-respawner clod at once.
 */
using UnityEngine;

public class DirtClod : MonoBehaviour
{
	public int spawnDirtCount = 5;
	float dirtRange = 2.0f;

	public bool respawner = false;
	
	enum STATE {INIT, HIDDEN_SPAWNER, SPAWN_OTHERS, ACTIVE, HIT, OFF};
	STATE currentState = STATE.INIT;
	float currentStateTime = 0.0f;
	float hitRollTime = 3.0f;
	float startScale = 1.0f;
	
	Vector3 origPos = new Vector3();
	
	void Start()
	{
		this.startScale = gameObject.transform.localScale.x;
		this.origPos = gameObject.transform.position;
		SetState(STATE.INIT);
	}
	
	public void StartTrack()
	{
		if (respawner){
			SetState(STATE.SPAWN_OTHERS);
		}
	}
	
	public void DestroyNewSpawn()
	{
		if (!respawner){
			SetState(STATE.OFF);
		}
	}
	
	void SetState(STATE newState)
	{
		currentStateTime = 0.0f;
		currentState = newState;
		switch (currentState){
		case STATE.OFF:
			GameObject.Destroy(gameObject);
			break;
		case STATE.ACTIVE:
			gameObject.transform.eulerAngles = new Vector3(0,0,Random.Range(0.0f, 360.0f));
			break;
		case STATE.SPAWN_OTHERS:
			gameObject.transform.eulerAngles = new Vector3(0,0,Random.Range(0.0f, 360.0f));
			gameObject.transform.position = this.origPos;
			break;
		case STATE.HIDDEN_SPAWNER:
			gameObject.transform.position = new Vector3(this.origPos.x,this.origPos.y+100f, this.origPos.z);
			break;
		}
	}
	
	
	
	public static void MakeDust(Vector3 tossPos)
	{
		// Three dust puffs are launched within 0.001 units of the point, 0.1 lower in z.
		Vector3 toAim = new Vector2(0, 0);
		float jitterX = 0.001f;
		float jitterY = 0.001f;
		for (int i=0; i<3; i++){
			toAim = new Vector3(0,0,0);
			float offAngleMax = 30.0f;
			float offAngleUse = UnityEngine.Random.Range(-offAngleMax,offAngleMax);
			Vector3 velUse = Quaternion.Euler(0, 0, offAngleUse)*toAim;
			DustPuff.Launch(new Vector3(
				tossPos.x + UnityEngine.Random.Range(-jitterX,jitterX), 
				tossPos.y +UnityEngine.Random.Range(-jitterY,jitterY),
				tossPos.z-0.1f), new Vector2(velUse.x, velUse.y));
		}
	}

	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (currentState==STATE.ACTIVE){
			SetState(STATE.HIT);
			MakeDust(this.transform.position);
		}
	}
	
	void Update ()
	{
		currentStateTime += Time.deltaTime;
		switch (currentState){
		case STATE.INIT:
			if (!respawner){
				SetState(STATE.ACTIVE);
			}
			break;
		case STATE.SPAWN_OTHERS:
			// With the default count of 5, the clones sit 72 degrees apart starting from this
			// clod's random rotation, each at a random distance between 1 and 2 units.
			float angleMod = 360.0f/this.spawnDirtCount;
			float angleUse = gameObject.transform.eulerAngles.z;
			for (int i=0; i<this.spawnDirtCount; i++){
				Vector3 useMod = new Vector3(0, UnityEngine.Random.Range(0.5f*dirtRange,dirtRange), 0);
				useMod = Quaternion.Euler(0,0,angleUse)*useMod;
				Vector3 usePos = this.origPos + useMod;
				DirtClod spawnObj = Instantiate(this, usePos, Quaternion.identity);
				// Clearing the flag on the clone lets it go from INIT to ACTIVE in its first
				// Update instead of waiting for StartTrack.
				spawnObj.respawner = false;
				spawnObj.transform.parent = this.transform.parent;
				angleUse += angleMod;
			}
			SetState (STATE.HIDDEN_SPAWNER);
			break;
		case STATE.HIT:
			// Scale falls linearly; at 1.5 s of the 3 s roll it is half the starting x scale.
			float scaleUse = Mathf.Lerp(startScale, 0.0f, currentStateTime/hitRollTime);
			gameObject.transform.localScale = new Vector3(scaleUse, scaleUse, 1.0f);
			if (currentStateTime>hitRollTime){
				SetState(STATE.OFF);
			}
			break;
		}
	}
}
