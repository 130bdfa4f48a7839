/*
 * Explosion effect with its own fixed pool of 40 instances in a static array. The first instance
 * to start finds the array empty, fills it by cloning itself under its parent, and turns every
 * entry off. Spawn hands out the first inactive entry when the position is on screen. That entry
 * flies along the given direction, slows, spins down, fades, grows toward double size and turns
 * off after 0.7 s.
 */
using UnityEngine;

public class FxExplosionBall : MonoBehaviour {

	/// <summary>
	/// Shared by every instance. When all 40 are active, Spawn does nothing.
	/// </summary>
	public static FxExplosionBall[] objsWorking = new FxExplosionBall[40];
	
	public GameObject[] artObjs = new GameObject[3];
	private GameObject activeArtObj;
	
	enum STATES{OFF, ACTIVE};
	
	private Vector3 vel = new Vector3();
	
	private float spinSpeed;
	/// <summary>
	/// Passed as SmoothDamp's velocity reference for the spin, starting at 1000.
	/// </summary>
	private float spinDecel = 1000.0f;
	
	/// <summary>
	/// Velocity reference for the movement damping, starting at 5 on each axis.
	/// </summary>
	Vector3 decelVel = new Vector3(5,5,5);
	
	private float explodeSpeed = 10.0f;
	
	private STATES currentState;
	
	private float currentStateTimer;
	private float lifetime = 0.7f;
	private float lifetimeFade = 0.6f;
	// Use this for initialization
	void Start () {
	
		// Only runs while the first slot is empty, so clones that start after the pool is filled
		// do not refill it.
		if(objsWorking[0] == null)
		{
			CleanUp(this,transform.parent.gameObject);
		}
		
	}
	
	private void SetState(STATES newState)
	{
		currentState = newState;
		currentStateTimer = 0;
	}
	
	public static void Spawn(Vector3 newPos, Vector3 startDir)
	{
		if(Camera2D.staticCamera.OnScreen(newPos))
		{
			for(int i = 0; i < objsWorking.Length; ++i)
			{
				// Needs CleanUp to have filled every slot first.
				if(!objsWorking[i].ActiveObj())
				{
					objsWorking[i].TurnOn(newPos, startDir);
					break;
				}
			}
		}
	}
	
	public static void CleanUp(FxExplosionBall objCopy, GameObject ownerObj)
	{
		
		//set the array of objs
		for(int i = 0; i < objsWorking.Length; ++i)
		{
			if(objsWorking[i] == null)
			{
				// Each clone is offset 0.05 further in x and 0.001 nearer in z by index; for
				// example, i=3 gives x+0.15 and z-0.003.
				Vector3 poss = new Vector3(ownerObj.transform.position.x + i * 0.05f, ownerObj.transform.position.y, ownerObj.transform.position.z - i * 0.001f);
				objsWorking[i] = Instantiate(objCopy, poss, Quaternion.identity);
			}
			objsWorking[i].transform.parent = ownerObj.transform;
			objsWorking[i].TurnOff();
		}
		
	}
	
	public bool ActiveObj()
	{
		bool isOn = currentState != STATES.OFF;
		
		return isOn;
	}
	
	public void TurnOff()
	{
		transform.position += GameController.turnOffPos;
		gameObject.SetActive(false);
		SetState(STATES.OFF);
	}
	
	private void PickArt()
	{
		for(int i = 0; i<artObjs.Length; ++i)
		{
			artObjs[i].SetActive(false);
		}

		// The integer Random.Range excludes its upper bound, so this picks 0 to Length-1.
		int r = Random.Range(0,artObjs.Length);
		artObjs[r].SetActive(true);
		activeArtObj = artObjs[r];
		// Update fades the alpha, so it is reset to opaque here on each use.
		activeArtObj.GetComponent<Renderer>().material.color = new Color(1,1,1,1);
	}
	
	public void TurnOn(Vector3 startPos, Vector3 startDir)
	{
		transform.position = startPos;
		startDir.Normalize();
		// The speed falls between 5 and 10.
		vel = Random.Range(0.5f*explodeSpeed, explodeSpeed)*startDir;
		float spinRange = 600.0f;
		
		spinSpeed = Random.Range(-spinRange, spinRange);
		
		gameObject.SetActive(true);
		
		transform.eulerAngles = new Vector3(0,0, Random.Range(0f,360f));
		
		SetState(STATES.ACTIVE);
		
		PickArt();
	}
	
	// Update is called once per frame
	void Update () {
		currentStateTimer += Time.deltaTime;
		switch(currentState)
		{
		case STATES.ACTIVE:
		    transform.position = transform.position + vel * Time.deltaTime;
			vel = Vector3.SmoothDamp(vel, Vector3.zero, ref decelVel, 0.1f * lifetime);
			transform.eulerAngles = new Vector3(0,0, transform.eulerAngles.z + spinSpeed * Time.deltaTime);
			spinSpeed = Mathf.SmoothDamp(spinSpeed, 0, ref spinDecel, lifetime);
			// fadeTimer is 0.7-0.6 = 0.1, so alpha at 0.4 s is 1-0.3/0.6 = 0.5.
			float fadeTimer = lifetime - lifetimeFade;
			if(currentStateTimer > fadeTimer)
				activeArtObj.transform.GetComponent<Renderer>().material.color = new Color(1,1,1, 1 - (currentStateTimer - fadeTimer)/lifetimeFade);
			
			
			float norm1Time = currentStateTimer/lifetime;
			// At 0.35 s the scale is 1.5.
			float scaleFactor = 1 + norm1Time;
			transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
			
			if(currentStateTimer > lifetime)
			{
				TurnOff();
			}
			break;	
		default:
			break;
		}
	}
	
}
