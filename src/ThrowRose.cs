/*
 * A pool of 20 thrown rose sprites. The first instance to wake clones itself 20 times into a
 * static array and hides itself. Launch reuses the first inactive clone, which flies under gravity
 * while spinning and hides after 3 seconds. When all 20 are active, the launch is dropped. Launch
 * needs that first Awake to have run, since the array is empty until then.
 */
using UnityEngine;

public class ThrowRose : MonoBehaviour {
	
	private static ThrowRose[] roses;
	
	float currentStateTimer;
	
	float lifeTime;
	float angleSpeed;
	
	static Vector2 origGravity = new Vector2(0, -8);
	Vector2 gravityVec = new Vector2(0, -8);
	bool gravityDown = true;
	Vector2 vel = new Vector2(0,0);
	
	private void Awake(){
		if(roses == null){
			// The array is assigned before cloning, so each clone's Awake finds it set and skips
			// this block instead of building its own pool.
			roses = new ThrowRose[20];
			for(int i=0; i<roses.Length; i++){
				//this is object pool initialization
				roses[i] = Instantiate(this, transform.position, Quaternion.identity);
				roses[i].transform.parent = transform.parent;
				roses[i].gameObject.SetActive(false);
			}
			gameObject.SetActive(false);
		}
	}
	public static void Launch(Vector3 newPos, Vector2 newVel, bool newGravityDown){
		for(int i=0; i<roses.Length; i++){
			if(roses[i].gameObject.activeSelf == false){
				roses[i].LaunchInternal(newPos, newVel, newGravityDown);
				break;
			}
		}
	}
	public void LaunchInternal(Vector3 newPos, Vector2 newVel, bool newGravityDown){
		gameObject.transform.position = newPos;
		gravityDown = newGravityDown;
		if(newGravityDown){
			gravityVec = origGravity;
		} else {
			// Gravity pointing up becomes +8, so the rose falls upward.
			gravityVec = -origGravity;
		}
		currentStateTimer = 0;
		float randLifeTime = 3.0f;
		lifeTime = randLifeTime;
		gameObject.SetActive(true);
		vel = newVel;
		
		transform.eulerAngles = new Vector3(0,0,Random.Range(-60.0f, 60.0f));
		angleSpeed = Random.Range(-80.0f, 80.0f);
	}
	
	// Update is called once per frame
	void Update () {
		currentStateTimer += Time.deltaTime;
		
		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + angleSpeed * Time.deltaTime);
		
		if(currentStateTimer < lifeTime){
			gameObject.transform.position += new Vector3(vel.x * Time.deltaTime, vel.y * Time.deltaTime, 0);
			// Only vertical speed changes; a launch at (2, 5) with downward gravity peaks after
			// 5/8 = 0.625 seconds and keeps x speed 2.
			vel += new Vector2(0, gravityVec.y * Time.deltaTime);
		}else{
			gameObject.SetActive(false);
		}
		
	}
}
