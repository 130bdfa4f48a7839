/*
 * Drives a roaming dog that runs toward the current player and animates a two-point tail chain and
 * a three-point neck chain. Every 0.25 s while the race runs, Update picks a left or right hoof
 * push from which side the player lies on. Each active frame then integrates both chains, applies
 * their angle and length constraints, and turns the tail, neck and head art to match. Touching
 * glue raises drag for one second and ice freezing raises it to 1000. Explode and the finish
 * trigger end in TurnOff, which re-lays the chains.
 */
using UnityEngine;

public class YippyDog : SpawnObjBase {
	public HorseHoof hoofFrontLeft;
	public HorseHoof hoofFrontRight;
	public HorseHoof hoofBackLeft;
	public HorseHoof hoofBackRight;

	public GameObject tailObj;
	public GameObject neckObj;
	public GameObject headObj;
		
	private float boostFxTimer;
	public FxSpawnList boostFxList;
	
	//rigid body
	private Vector2 vel = new Vector2 (0, 0);
	private static float pushTorqueStart = 0.5f;
	private static float pushTorqueUpgrade = 0.02f;
	private float pushTorque = 0.5f;
	private float runSpeedMod = 3f;
	private Vector2 pushVec = new Vector2(7f, 8f);
	
	private static float powerupExplodeRadius = 8f;
	private static float boostExplodeRadius = 30f;

	private float boostPushMod = 10f;
	
	private float boostFxTimeMake = 0.1f;

	/// <summary>
	/// Places the four hoofs at fixed local offsets, 0.2 forward or back and 0.15 to either side.
	/// </summary>
	private void Start () {
		rigid2D = this.gameObject.GetComponent<Rigidbody2D> ();

		float hoofHeight = 0.15f;
		float hoofFront = 0.2f;
		float hoofBack = 0.2f;
		
		hoofFrontLeft.origLocalPos = new Vector3 (hoofFront, hoofHeight, 0f);
		hoofFrontRight.origLocalPos = new Vector3 (hoofFront, -hoofHeight, 0f);

		hoofBackLeft.origLocalPos = new Vector3 (-hoofBack, hoofHeight, 0f);
		hoofBackRight.origLocalPos = new Vector3 (-hoofBack, -hoofHeight, 0f);

		// The rest lengths must be set before InitVerletPoints, which spaces the chain points by
		// them.
		restLenTail[0] = 0.1f;
		for(int i = 0; i < restLenNeck.Length; i++) {
			restLenNeck[i] = 0.2f;
		}
		InitVerletPoints ();
	}

	/// <summary>
	/// The tail chain has a root point and an end point, joined by one segment of restLenTail[0].
	/// </summary>
	private Vector3[] oldPosTail = new Vector3[2];
	private Vector3[] posTail = new Vector3[2];
	private float[] restLenTail = new float[1];

	/// <summary>
	/// The neck chain has three points and two segments: point 0 is the neck base and point 1 is
	/// where the head is placed.
	/// </summary>
	private Vector3[] oldPosNeck = new Vector3[3];
	private Vector3[] posNeck = new Vector3[3];
	private float[] restLenNeck = new float[2];


	private float hoofReachDistFront = 0.35f;
	private float hoofSideDistFront = -0.2f;
	
	/// <summary>
	/// These drag values match linearDrag and angularDrag, the values restored when glue wears off.
	/// </summary>
	public override void ResetRigidBody() {
		rigid2D.drag = 0.6f;
		rigid2D.angularDrag = 1f;
   }

	/// <summary>
	/// Lays both chains along world +x from their anchor objects, with old position equal to
	/// position so the chains start with zero velocity. The tail end goes to -0.1, and the neck
	/// points go to +0.2 and +0.4.
	/// </summary>
	private void InitVerletPoints() {
		posTail[0] = tailObj.transform.position;
		oldPosTail[0] = posTail[0];
		posTail[1] = tailObj.transform.position + new Vector3(-restLenTail[0], 0f, 0f);
		oldPosTail[1] = posTail[1];
		
		posNeck[0] = neckObj.transform.position;
		oldPosNeck[0] = posNeck[0];
		for(int i = 1; i < posNeck.Length; i++) {
			posNeck[i] = posNeck[i - 1] + new Vector3(restLenNeck[i - 1], 0f, 0f);
			oldPosNeck[i] = posNeck[i];
		}
	}

	/// <summary>
	/// Moves src toward zero by deltaTime*decelV without crossing it. For example, with src 0.05,
	/// decelV 2 and dt 0.05, the result would be -0.05, so it is clamped to 0.
	/// </summary>
	private float DecelValue(float src, float decelV) {
		if(src > 0f) {
			src -= Time.deltaTime * decelV;
			if(src < 0f) {
				src = 0f;
			}
		} else if(src < 0f) {
			src += Time.deltaTime * decelV;
			if(src > 0f) {
				src = 0f;
			}
		}
		return src;
	}

	void OnDrawGizmos() {
		Gizmos.DrawLine(posTail[0], posTail[1]);

		bool changeColor = true;
		
		// The colour is set after each line is drawn, so it affects the next segment.
		for(int i = 1; i < posNeck.Length; i++) {
			Gizmos.DrawLine(posNeck[i - 1], posNeck[i]);
			if(changeColor) {
				Gizmos.color = new Color(1f, 0f, 0f);
			} else {
				Gizmos.color = new Color(1f, 1f, 1f);
			}
			changeColor = !changeColor;
		}
		Gizmos.color = new Color(1f, 1f, 1f);
	}

	/// <summary>
	/// Each loop is capped at five turns. Inputs from -1800 to 2160 therefore land in [0, 360], for
	/// example -30 becomes 330 and 400 becomes 40.
	/// </summary>
	private float WrapAngle(float testAng) {
		//there are a range of angles that will do this forever
		int check = 5;

		int i = 0;
		while(testAng < 0.0f && i < check) {
			testAng = testAng + 360.0f;
			i++;
		}
		i = 0;
		while(testAng > 360.0f && i < check) {
			testAng = testAng - 360.0f;
			i++;
		}
		return testAng;
	}

	/// <summary>
	/// Position Verlet: velocity is the last frame's displacement, and timeCoef 1 applies it
	/// undamped. It must run before the constraints, which then correct the predicted positions.
	/// </summary>
	private void VerletTail() {
		float timeCoef = 1f;
		
		for(int i = 0; i < posTail.Length; i++) {
			Vector3 current = posTail[i];
			
			Vector3 vel = posTail[i] - oldPosTail[i];
			posTail[i] += timeCoef * vel;
			oldPosTail[i] = current;
		}
	}

	private void SatisfyConstraintsTail() {
		// The root is re-pinned to the art each frame, so only the end point moves freely.
		posTail[0] = tailObj.transform.position;
		int iA = 0;
		int iB = 1;
		
		Vector2 diff = new Vector2(posTail[iB].x - posTail[iA].x, posTail[iB].y - posTail[iA].y);
		
		float pushAng = 0.5f;
		// Measures the tail's deviation from straight behind the body: a tail pointing exactly
		// backward gives 360, which counts as 0.
		float trueAng = 180.0f + Mathf.Rad2Deg * (Mathf.Atan2(diff.y, diff.x)) - this.transform.eulerAngles.z;
		trueAng = WrapAngle(trueAng);
		
		Vector3 degPush = new Vector3(0.01f, 0f, 0f);
		Vector3 tPos = Quaternion.Euler(0f, 0f, 180.0f + this.transform.eulerAngles.z) * degPush;
		float criticalAng = 80f;
		// When the deviation is beyond 80 degrees either way (80 to 280), the end is nudged 0.01
		// per frame along the body's backward direction.
		if(trueAng > criticalAng && trueAng < 180f) {
			posTail[iB] = posTail[iB] + tPos;
		} else if(trueAng >= 180f && trueAng < 360f - criticalAng) {
			posTail[iB] = posTail[iB] + tPos;
		}
		
		tailObj.transform.localScale = new Vector3(0.5f + pushAng, 1f, 1f);
			
		for(int iRest = 0; iRest < posTail.Length - 1; iRest++) {
				Vector3 diffRest = posTail[iRest] - posTail[iRest + 1];
				diffRest.z = 0f;
				
				float diffR2 = Mathf.Sqrt(Vector3.Dot(diffRest, diffRest));
				if(diffR2 != 0) {
			float restMod = restLenTail[iRest] + 2f;
					// A stretch of more than rest+2 snaps the end to rest length directly behind
					// the body. Setting the old position equal to the new one removes its
					// velocity.
					if(diffR2 > restMod) {
						diffR2 = restLenTail[iRest];
						Vector3 restDeg = new Vector3(diffR2, 0f, 0f);
						Vector3 deg = Quaternion.Euler(0f, 0f, 180.0f + this.transform.eulerAngles.z) * restDeg;
						diffRest = deg;
						posTail[iRest + 1] = posTail[iRest] + diffRest;
			oldPosTail[iRest + 1] = posTail[iRest + 1];
					} else {
						// Otherwise both points share a correction along the segment. For example,
						// rest 0.1 and length 0.12 give rel 0.2, so each point moves 0.5*0.2*0.12
						// = 0.012.
						float diffRestRel = (diffR2 - restLenTail[iRest]) / restLenTail[iRest];
						if(diffRestRel != 0) {
							Vector3 restVec = 0.5f * diffRestRel * diffRest;
							posTail[iRest] -= restVec;
							posTail[iRest + 1] += restVec;
						}
					}
				}
			}
		}

	private void AttachArtToVerletTail() {
		Vector2 diff = new Vector2(posTail[1].x - posTail[0].x, posTail[1].y - posTail[0].y);
		// Adding 180 turns the art to point from the tail end back toward the root.
		this.tailObj.transform.eulerAngles = new Vector3(0f, 0f, 180.0f + (Mathf.Rad2Deg * Mathf.Atan2(diff.y, diff.x)));
	}

	private void VerletNeck() {
		float timeCoef = 1f;
		
		for(int i = 0; i < posNeck.Length; i++) {
			Vector3 current = posNeck[i];
			
			Vector3 vel = posNeck[i] - oldPosNeck[i];
			// Caps each neck point's per-frame displacement at 2 units.
			if(vel.magnitude > 2f) {
				vel.Normalize();
				vel *= 2f;
			}
			posNeck[i] += timeCoef * vel;
			oldPosNeck[i] = current;
		}
	}

	private void SatisfyConstraintsNeck() {
		posNeck[0] = neckObj.transform.position;
		int iA = 0;
		int iB = 1;
		// oldT starts as the body heading. After each segment it becomes that segment's angle, so
		// each segment is bent back toward the one before it.
		float oldT = this.transform.eulerAngles.z;
		for(int bA = 0; bA < posNeck.Length - 1; bA++) {
			Vector2 diff = new Vector2(posNeck[iB].x - posNeck[iA].x, posNeck[iB].y - posNeck[iA].y);
			float diffLen = diff.magnitude;
			float trueAng = Mathf.Rad2Deg * (Mathf.Atan2(diff.y, diff.x)) - oldT;
			trueAng = WrapAngle(trueAng);
			
			Vector3 degPush = new Vector3(0.02f, 0f, 0f);
			Vector3 tPos = Quaternion.Euler(0f, 0f, oldT) * degPush;
			float criticalAng = 30f;
			// The neck allows only 30 degrees of bend before a 0.02 nudge along the previous
			// direction.
			if(trueAng > criticalAng && trueAng < 180f) {
				posNeck[iB] = posNeck[iB] + tPos;
			} else if(trueAng >= 180f && trueAng < 360f - criticalAng) {
				posNeck[iB] = posNeck[iB] + tPos;
			}
			iB++;
			iA++;
			oldT = oldT + trueAng;
		}
		
		for(int iRest = 0; iRest < posNeck.Length - 1; iRest++) {
			Vector3 diffRest = posNeck[iRest] - posNeck[iRest + 1];
			diffRest.z = 0f;
			
			float diffR2 = Mathf.Sqrt(Vector3.Dot(diffRest, diffRest));
			if(diffR2 != 0) {
				float restMod = restLenNeck[iRest] + 2f;
				bool snap = false;
				// The snap lays the segment straight ahead along the body heading, not behind it
				// as with the tail.
				if(diffR2 > restMod) {
					diffR2 = restLenNeck[iRest];
					Vector3 restDeg = new Vector3(diffR2, 0f, 0f);
					Vector3 deg = Quaternion.Euler(0f, 0f, this.transform.eulerAngles.z) * restDeg;
					// The snap vector is already rest length long.
					diffRest = deg;
					snap = true;
					posNeck[iRest + 1] = posNeck[iRest] + diffRest;
					oldPosNeck[iRest + 1] = posNeck[iRest + 1];
				} else {
					float diffRestRel = (diffR2 - restLenNeck[iRest]) / restLenNeck[iRest];
					if(diffRestRel != 0) {
						// Uses a 0.4 share instead of the tail's 0.5. For example, rest 0.2 and
						// length 0.3 give rel 0.5, so each point moves 0.4*0.5*0.3 = 0.06.
						Vector3 restVec = 0.4f * diffRestRel * diffRest;
						posNeck[iRest] -= restVec;
						posNeck[iRest + 1] += restVec;
					}
				}
			}
		}
	}

	private void AttachArtToVerletNeck() {
		int i = 1;
		Vector2 diff = new Vector2(posNeck[i].x - posNeck[i - 1].x, posNeck[i].y - posNeck[i - 1].y);
		float newAng = Mathf.Rad2Deg * (Mathf.Atan2(diff.y, diff.x));
		
		// Skips the neck rotation if the angle comes out NaN, keeping the last valid one.
		if(!float.IsNaN(newAng)) {
			this.neckObj.transform.eulerAngles = new Vector3(0f, 0f, newAng);
		}
		
		i++;
		diff = new Vector2(posNeck[i].x - posNeck[i - 1].x, posNeck[i].y - posNeck[i - 1].y);
		this.headObj.transform.eulerAngles = new Vector3(0f, 0f, (Mathf.Rad2Deg * (Mathf.Atan2(diff.y, diff.x))));
		// The head sits at the middle neck point and keeps its own z for draw order.
		this.headObj.transform.position = new Vector3(posNeck[i - 1].x, posNeck[i - 1].y, headObj.transform.position.z);
	}

	private void SnapVerlet() {
		InitVerletPoints ();
	}

	public override void TurnOff() {
		base.TurnOff ();
		
		SnapVerlet ();
	}
	public override void TurnOn(Vector3 startPos) {
		base.TurnOn (startPos);

		// Picks a random heading before the chains are re-laid, then barks.
		this.transform.eulerAngles = new Vector3 (0f, 0f, Random.Range (0f, 360f));
		SnapVerlet ();

		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioDogBark);
	}

	private float lastBumpTimer = 0;
	private float lastBumpLong = 1.5f;
	float bumpTimer = 0;
	private float bumpTime = 0.25f;
	private float aimTorque = 5f;
	
	// Update is called once per frame
	private void Update () {
		// OFF and a stopped or paused race freeze everything, including the glue timer and the
		// Verlet chains.
		if (this.currentState == SpawnObjBase.STATES.OFF || !GameController.staticGC.RaceRunning() || GameController.staticGC.GamePaused()) {
			return;
		}
		// Glue drag is updated before the state checks, so it wears off even when the dog is not
		// ACTIVE.
		UpdateTouchedGlue ();
		this.currentStateTimer += Time.deltaTime;

		// Order matters: integrate both chains, constrain them, then attach the art to the
		// corrected points.
		if (this.gameObject.activeSelf && this.currentState == SpawnObjBase.STATES.ACTIVE) {
			VerletTail();
			VerletNeck();
			SatisfyConstraintsTail();
			SatisfyConstraintsNeck();
			AttachArtToVerletTail();
			AttachArtToVerletNeck();
		}

		if (bumpTimer > 0) { bumpTimer -= Time.deltaTime; }
		
		lastBumpTimer += Time.deltaTime;
		
		// A zero bumpTimer fires on the first running frame, then at most once per bumpTime (0.25
		// s).
		if (GameController.staticGC.RaceRunning() && bumpTimer <= 0) {
			bumpTimer = bumpTime;
			Vector3 forceVec = new Vector3 (0f, 1f, this.gameObject.transform.position.z);
			if (forceVec != Vector3.zero) {
				forceVec.Normalize();
				forceVec = 30f * forceVec;
				Vector2 dirPush = new Vector3(forceVec.x, forceVec.y);
				HorsePlayer playerForAi = GameController.staticGC.GetCurrentPlayer();
				Vector3 dirToAi = playerForAi.transform.position -  this.transform.position;
				dirToAi.z = 0f;
				if(dirToAi.magnitude != 0) {
					Vector3 cross = Vector3.Cross(this.gameObject.transform.right, dirToAi);
					
					float angDot = Vector3.Dot(dirToAi, this.gameObject.transform.right);
					
					// A positive z means the player is counterclockwise of the dog's right axis.
					// For example, with the dog facing +x and the player at +y,
					// cross((1,0,0),(0,1,0)).z = 1, so the right hoof's positive torque turns the
					// dog toward the player.
					if(cross.z > 0f) {
						AddHoofForceRight();
					} else {
						AddHoofForceLeft();
					}
				}
			}
		}
	}
	
	private void CollideBump(Collision2D coll){
	}

	public override void OnCollisionEnter2D(Collision2D coll){
		base.OnCollisionEnter2D(coll);
		CollideBump(coll);
	}

	/// <summary>
	/// Every frame of contact is routed to the same handler as the first contact.
	/// </summary>
	private void OnCollisionStay2D(Collision2D coll){
		CollideBump(coll);
	}
	
	public override void HitFinishLine() {
	}
	public override void HitFinishLineTrigger() {
		TurnOff();
	}

	private static float linearDrag = 0.6f;
	private static float linearDragGlue = 5f;
	private static float angularDrag = 1f;
	private static float angularDragGlue = 5f;
	/// <summary>
	/// Any touch restarts the full one-second glue window. While it runs, drag is raised to 5 each
	/// frame until the timer crosses zero.
	/// </summary>
	private float touchedGlueTimer = 0f;
	private float touchedGlueTimeMax = 1f;
	public override void OnTriggerEnter2D (Collider2D other) {
		base.OnTriggerEnter2D (other);
		if (other == null || other.gameObject == null || !GameController.staticGC.RaceRunning ()) {
			return;
		}
		GlueObj glueCheck = other.GetComponent<GlueObj> ();
		if(glueCheck != null) {
			StartTouchedGlue();
		}
	}
	private void StartTouchedGlue() {
		touchedGlueTimer = touchedGlueTimeMax;
	}

	private void UpdateTouchedGlue() {
		if(touchedGlueTimer > 0) {
			rigid2D.drag = linearDragGlue;
			rigid2D.angularDrag = angularDragGlue;
			touchedGlueTimer -= Time.deltaTime;
			if(touchedGlueTimer <= 0) {
				rigid2D.drag = linearDrag;
				rigid2D.angularDrag = angularDrag;
			}
		}
	}

	private static float bumperPushMod = 200f;
	
	private int hoofCount = 0;
	private int hoofCountCrazy = 0;
	private int hoofCountRandCrazy = 10;
	private void DoHoofCount() {
		this.hoofCountCrazy++;
		if (this.hoofCountCrazy >= this.hoofCountRandCrazy) {
			this.hoofCountCrazy = 0;
		}
		hoofCount ++;
	}

	public void AddHoofForceLeft() {
		if(!GameController.staticGC.RaceRunning()) {
			return;
		}
		DoHoofCount ();
		
		// The left push is (21, -24) in local space, from runSpeedMod 3 times pushVec (7, 8), and
		// the right push is (21, 24).
		Vector2 usePush = new Vector2(runSpeedMod * pushVec.x, runSpeedMod * -pushVec.y);

		// Forward force is applied only during the first 15 s of ACTIVE; after that only the
		// turning torque of 3*0.5 = 1.5 remains.
		if (this.currentState == SpawnObjBase.STATES.ACTIVE && this.currentStateTimer < this.seekTime) {
			rigid2D.AddRelativeForce (usePush);
		}


		rigid2D.AddTorque(runSpeedMod * -pushTorque);
		hoofFrontLeft.SetAddForce(new Vector3(hoofReachDistFront, hoofSideDistFront, 0f));
		hoofBackLeft.SetAddForce(new Vector3(-hoofReachDistFront, 0f, 0f));

		lastHoofLeft = true;
	}
	private bool lastHoofLeft = true;
	private float seekTime = 15f;

	public override bool Explode() {
		ExplodeIced ();
		float expRange = 1f;
		// Spawns four explosion effects at random offsets within a 2×2 square around the dog,
		// assigning startDir just before each Spawn call.
		for(int i = 0; i < 4; i++) {
			Vector3 randDir = new Vector3(Random.Range(-expRange, expRange), Random.Range(-expRange, expRange), 0);
			Vector3 newVectPos = randDir + this.transform.position;
			FxSpawnHelp.staticThis.startDir = randDir;
			FxContainer.staticThis.explosionList.Spawn(newVectPos); 
		}
		
		int spawnNum = 4;
		float ang = 0.0f;
		float incrAng = 360f / spawnNum;
		// Spawns four roses on a 0.65 ring at 0, 90, 180 and 270 degrees.
		for(int i = 0; i < spawnNum; i++) {
			Vector3 degPush = new Vector3(0.65f, 0f, 0f);
			Vector3 degV = Quaternion.Euler(0f, 0f, ang) * degPush;
			
			Vector3 spawnPos = this.transform.position + degV;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(spawnPos);
			ang += incrAng;
		}
		
		TurnOff ();
		return true;
	}
	public override bool Smashed(GameObject smashObj, GameObject pushObj) {
		Vector3 smashDir = new Vector3 (0f, 0f, 0f);
		// The dog is pushed with force 150 directly away from pushObj and spun randomly within
		// ±25. If there is no pusher, or it sits at the same position, the dog is left untouched,
		// yet the method still returns true.
		if (pushObj != null) {
			smashDir =  this.transform.position - pushObj.gameObject.transform.position;
		}
		if (smashDir.magnitude > 0f) {
			float bumpPower = 150f;
			smashDir.Normalize();
			smashDir = bumpPower * smashDir;
			//Apply your force
			if (this.rigid2D != null) {
				this.rigid2D.AddForce(new Vector2(smashDir.x, smashDir.y));
				float bumpSpin = 25f;
				float extraSpin = Random.Range(-bumpSpin, bumpSpin);
				this.rigid2D.AddTorque(extraSpin);
			}
		}
		return true;
	}
	/// <summary>
	/// Clears the ice tint from the direct children and restores normal drag.
	/// </summary>
	public override void SetNotIceFrozen() {
		icedFrozen = false;
		foreach (Transform child in this.transform) {
			if(child != null) {
				SetNewColor(child.gameObject, Color.white);
			}
		}
		if(rigid2D != null) {
			ResetRigidBody();
		}
	}
	public override void SetIceFrozen() {
		// The flag keeps repeated freezes from re-tinting the children; drag 1000 all but stops
		// motion and rotation.
		if(!icedFrozen) {
			icedFrozen = true;
			if(rigid2D != null) {
				rigid2D.angularDrag = 1000f;
				rigid2D.drag = 1000f;
			}
			foreach (Transform child in this.transform) {
				if(child != null) {
					SetNewColor(child.gameObject, icedColor);
				}
			}
		}
	}

	public void AddHoofForceRight() {
		if(!GameController.staticGC.RaceRunning()) {
			return;
		}
		DoHoofCount ();
		
		// Mirror of AddHoofForceLeft: it pushes toward local +y, turns counterclockwise and
		// animates the right hoofs.
		Vector2 usePush = new Vector2(runSpeedMod * pushVec.x, runSpeedMod * pushVec.y);

		if (this.currentState == SpawnObjBase.STATES.ACTIVE && this.currentStateTimer < this.seekTime) {
			rigid2D.AddRelativeForce (usePush);
		}
		rigid2D.AddTorque(runSpeedMod * pushTorque);
		hoofFrontRight.SetAddForce(new Vector3(hoofReachDistFront, -hoofSideDistFront, 0f));
		hoofBackRight.SetAddForce(new Vector3(-hoofReachDistFront, 0f, 0f));

		lastHoofLeft = false;
	}
}
