/*
 * Drives a pair of teeth as a physics projectile that turns toward the current player and makes
 * any spawned object it touches explode. Each frame Update animates the top teeth's width, calls
 * FollowAimPlayer to apply a turning torque toward a point above the player, then pushes the body
 * forward along its own x axis. After lifetime seconds it spawns an explosion and destroys itself.
 * Start must run before the first Update, because it fetches the Rigidbody2D and rolls the torque
 * and forward force for this instance.
 */
using UnityEngine;

public class ChompTeethObj : MonoBehaviour 
{
	public GameObject topTeeth;
	public GameObject bottomTeeth;
	float scaleUse = 1.0f;

	float driveSpeedX = 8.0f;
	float driveSpeedY = 2.0f;
	float currentStateTimer = 0.0f;
	float lifetime = 10.0f;
	Rigidbody2D rigid2D;
	float pushTorque = 20.0f;
	float attackForce = 40.0f;

	
	static float bounceTimeMax = 2.0f;
	float bounceTimer = 0.0f;
	
	void Start()
	{
		this.rigid2D = GetComponent<Rigidbody2D>();
		float driveMod = 20.0f;
		this.driveSpeedX = driveMod*Random.Range(7.0f, 12.0f);
		this.driveSpeedY = driveMod*Random.Range(-2.0f, 8.0f);
		// Random.Range with ints excludes the upper bound, so this yields 0 or 1, a half chance of
		// mirroring the horizontal speed.
		if (Random.Range(0,2) == 0){
			this.driveSpeedX = -this.driveSpeedX;
		}
		// Torque lands in 20–25 and forward force in 25–32, so each instance turns and pushes a
		// little differently.
		this.pushTorque = 20.0f + Random.Range(0.0f, 5.0f);
		this.attackForce = 25.0f + Random.Range(0.0f, 7.0f);
	}
	
	void FollowAimPlayer()
	{
		Vector3 toAimUse = new Vector3(0, 1f, gameObject.transform.position.z);
		
		if (toAimUse!=Vector3.zero){
			toAimUse.Normalize();
			toAimUse = 30.0f*toAimUse;
			Vector2 force = new Vector3(toAimUse.x, toAimUse.y);
			
			HorsePlayer player = GameController.staticGC.GetCurrentPlayer();
			if (player!=null){
				Vector3 cenPlayer = player.transform.position + new Vector3(0,5.0f,0);
				Vector3 toAim = cenPlayer - this.transform.position;  
				
				toAim.z = 0.0f;
				float amtMod = 0.5f;
				if (toAim.magnitude!=0.0f){
					// The z of right × toAim is positive when the target lies counterclockwise of
					// the facing direction, so positive torque turns the nose toward it. Only the
					// sign is used, so the turn strength is always 0.5 × pushTorque however far
					// off the aim is.
					Vector3 xProd = Vector3.Cross(gameObject.transform.right,toAim);
					float dotVal = Vector3.Dot(toAim, gameObject.transform.right);
					if (xProd.z>0f){
						rigid2D.AddTorque(amtMod*pushTorque);
					}else{
						rigid2D.AddTorque(-amtMod*pushTorque);
					}
				}
			}
		}
	}
	
	void CollideBump(Collision2D coll)
	{
		if (coll.collider==null || coll.collider.gameObject==null || !GameController.staticGC.RaceRunning()){
			return;
		}
		
		if (coll.collider!=null){
			SpawnObjBase spawnObj = coll.collider.GetComponent<SpawnObjBase>();
			if (spawnObj!=null){
				GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioGatorBite);
				spawnObj.Explode();
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		CollideBump(coll);
	}
	
	void Update ()
	{
		currentStateTimer += Time.deltaTime;
		
		// The width swings between 0.4 and 1.0 of scaleUse, about once every 1.05 seconds.
		topTeeth.gameObject.transform.localScale = new Vector3(scaleUse*(0.3f*Mathf.Sin(6.0f*currentStateTimer) + 0.7f), scaleUse, 1);
		FollowAimPlayer();
		
		Vector2 posForce = new Vector2(attackForce, 0);
		rigid2D.AddRelativeForce(posForce);
		
		if (currentStateTimer > lifetime){
			FxContainer.staticThis.explosionList.Spawn(gameObject.transform.position);
			GameObject.Destroy(gameObject);
		}	
	}
}
