/*
 * An enemy turkey driven by a 2D rigidbody that chases the current player. In ACTIVE it only
 * steers by torque toward the player, switching to ATTACK once the player is no more than 8 units
 * below it. It then alternates between ATTACK (forward thrust) and PRE_ATTACK (steering only) on
 * random timers that depend on whether the player is above or below it. While it runs it blocks
 * track spawning and eases tail, wings and head toward per-state targets. Exploding scatters four
 * roses around it.
 */
using UnityEngine;

public class Turkey : SpawnObjBase {

	public GameObject headObj;
	public GameObject wingLeft;
	public GameObject wingRight;
	public GameObject tail1;
	public GameObject tail2;

	private static float pushTorqueStart = 0.5f;
	private static float pushTorqueUpgrade = 0.02f;
	
	private static float spinLightSpeed = 100.0f;
	
	/// <summary>
	/// Steering torque, scaled by runSpeedMod, so 17.5 is applied each frame.
	/// </summary>
	private float pushTorque = 35.0f;
	
	/// <summary>
	/// Both durations are re-rolled on entering their state.
	/// </summary>
	private float attackTime = 0.5f;
	private float preAttackTime = 1.0f;
	
	private float runSpeedMod = 0.5f;
	
	Vector2 pushVec = new Vector2(60.0f, 10.0f);

	private bool bumpedPlayer = false;
	private float bumpTimer = 0.0f;
	private float bumpTime = 0.25f;

	private float lastBumpTimer = 0.0f;
	private float lastBumpLong = 1.5f;
	
	/// <summary>
	/// Target x scales for the tail pieces, eased toward in UpdateParts.
	/// </summary>
	private float tail1Target = 1.0f;
	private float tail2Target = 1.0f;
	
	private bool lastHoofLeft = true;
	
	private float seekTime = 15.0f;

	/// <summary>
	/// Target local y positions for the wings.
	/// </summary>
	private float wingLeftTarget = 0.0f;
	private float wingRightTarget = 0.0f;

	public Turkey () {
	}

	private void Start () {
		rigid2D = gameObject.GetComponent<Rigidbody2D>();
	}
	
	public override void SetState (STATES newState) {
		base.SetState(newState);
		
		switch (currentState) {
		case STATES.PRE_ATTACK:
			// If the player is below (smaller y), the pause before the next rush is longer: 0.8 to
			// 1.3 seconds instead of 0.6 to 0.9.
			if(GameController.staticGC.GetCurrentPlayer().transform.position.y < transform.position.y){
				preAttackTime = Random.Range(0.8f, 1.3f);
			}
			else{
				preAttackTime = Random.Range(0.6f, 0.9f);
			}

			tail1Target = 0.25f;
			tail2Target = 0.35f;
			wingLeftTarget = 0.2f;
			wingRightTarget = -0.2f;

			break;
		case STATES.ATTACK:
			// If the player is below, the rush is shorter: 0.5 to 0.75 seconds instead of 0.8 to
			// 1.5.
			if(GameController.staticGC.GetCurrentPlayer().transform.position.y < transform.position.y){
				attackTime = Random.Range(0.5f, 0.75f);
			}
			else{
				attackTime = Random.Range(0.8f, 1.5f);
			}
			
			tail1Target = 1.0f;
			tail2Target = 1.0f;
			wingLeftTarget = 0.8f;
			wingRightTarget = -0.8f;

			break;
		}
	}

	/// <summary>
	/// Moves src toward zero by deltaTime times decelV without crossing it: 0.3 with decelV 10 and
	/// a 0.016 s frame gives 0.14.
	/// </summary>
	private float DecelValue (float src, float decelV) {
		if(src > 0.0f){
			src -=  Time.deltaTime * decelV;
			if(src < 0.0f){
				src = 0.0f;
			}
		}
		else if(src < 0.0f){
			src += Time.deltaTime * decelV;
			if(src > 0.0f){
				src = 0.0f;
			}
		}
		return src;
	}
	
	public override void TurnOn (Vector3 startPos) {
		base.TurnOn(startPos);

		// Starts rotated 150 to 210 degrees, so its local right axis, which the attack thrust
		// follows, points roughly along negative x.
		gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, Random.Range(150.0f, 210.0f));
		GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioTurkeyBoss);

		bumpedPlayer = false;
		SetState(STATES.ACTIVE);
	}
	
	private void FollowAimPlayer () {
		Vector3 pushDir = new Vector3(0.0f, 1.0f, gameObject.transform.position.z);
		if (pushDir != Vector3.zero) {
			pushDir.Normalize();
			float barrelPushMod = 30.0f;
			pushDir = barrelPushMod * pushDir;
			Vector2 pushVec = new Vector2(pushDir.x, pushDir.y);

			HorsePlayer playerToSeek = GameController.staticGC.GetCurrentPlayer();
			Vector3 transForward = playerToSeek.transform.position - transform.position;
			transForward.z = 0.0f;
			if(transForward.magnitude != 0.0f){
				// A positive cross z means the player lies counterclockwise from the facing, so
				// positive torque turns toward them: right (1,0) and player offset (0,1) give z =
				// 1 and +17.5 torque.
				Vector3 cross = Vector3.Cross(gameObject.transform.right, transForward);
				float dotValue = Vector3.Dot(transForward, gameObject.transform.right);
				if(cross.z > 0.0f){
					rigid2D.AddTorque(runSpeedMod * pushTorque);
				}
				else{
					rigid2D.AddTorque(-runSpeedMod * pushTorque);
				}
			}
			float playerTargetDist = 20.0f;
			// Turns off once the player is more than 20 units above it.
			if(GameController.staticGC.GetCurrentPlayer().transform.position.y > transform.position.y + playerTargetDist){
				TurnOff();
			}
		}
	}
	
	private void UpdateParts () {
		float amountLerp = 0.1f;

		// Each frame closes 10% of the gap to the target, so the ease speed depends on frame rate:
		// 0.25 heading to 1.0 becomes 0.325.
		tail1.transform.localScale = new Vector3(Mathf.Lerp(tail1.transform.localScale.x, tail1Target, amountLerp), tail1.transform.localScale.y, 1.0f);
		tail2.transform.localScale = new Vector3(Mathf.Lerp(tail2.transform.localScale.x, tail2Target, amountLerp), tail2.transform.localScale.y, 1.0f);
		
		float wingPosX = 0.15f;
		float wingPosZ = 0.1f;
		wingLeft.transform.localPosition = new Vector3(wingPosX, Mathf.Lerp(wingLeft.transform.localPosition.y, wingLeftTarget, amountLerp), wingPosZ);
		wingRight.transform.localPosition = new Vector3(wingPosX, Mathf.Lerp(wingRight.transform.localPosition.y, wingRightTarget, amountLerp), wingPosZ);

		// Head bobs by plus or minus 0.1 at 4 radians per second of state time.
		float deltaY = 0.1f * Mathf.Sin(4.0f*currentStateTimer);
		headObj.transform.localPosition = new Vector3(0.0f, deltaY, -0.3f);
	}
	
	private void Update () {
		// All timers and movement stop while the race is not running or the game is paused.
		if (currentState != STATES.OFF && GameController.staticGC.RaceRunning() && !GameController.staticGC.GamePaused()) {
			currentStateTimer += Time.deltaTime;

			if (bumpTimer > 0.0f) {
				bumpTimer -= Time.deltaTime;
			}

			lastBumpTimer += Time.deltaTime;
			if (GameController.staticGC.RaceRunning()) {
				if (currentState != STATES.OFF) {
					GameController.staticGC.RaceTrackCurrent().BlockSpawning(1.0f);

					UpdateParts();
				}
				switch (currentState) {
				case STATES.ACTIVE:

					FollowAimPlayer();

					//if targetPlayer near start attacking
					float playerTargetDistNear = 8.0f;
					// Triggers when the player is above or no more than 8 units below: with the
					// turkey at y 20, a player at y 13 starts the attack.
					if(GameController.staticGC.GetCurrentPlayer().transform.position.y > transform.position.y - playerTargetDistNear){
						SetState(STATES.ATTACK);
					}
					break;
				case STATES.PRE_ATTACK:
					
					FollowAimPlayer();

					if (currentStateTimer > preAttackTime) {
						SetState(STATES.ATTACK);
					}
					break;
				case STATES.ATTACK:
					float longRush = 70.0f;
					// Rush thrust is 70 when the player is level or above, and 20 when below.
					if(GameController.staticGC.GetCurrentPlayer().transform.position.y < transform.position.y){
						longRush = 20.0f;
					}
					// Relative force pushes along the turkey's own right axis.
					Vector2 attackForce = new Vector2(longRush, 0.0f);
					rigid2D.AddRelativeForce(attackForce);

					if (currentStateTimer > attackTime) {
						SetState(STATES.PRE_ATTACK);
					}
					break;
				}
			}
		}
	}

	private void CollideBump (Collision2D coll) {
		// The boss sound plays only on the first player contact after each TurnOn, even though
		// contact is checked every stay frame.
		if (coll.collider.attachedRigidbody != null) {
			if(coll.collider.GetComponent<HorsePlayer>() != null){
				if(bumpedPlayer == false){
					bumpedPlayer = true;
					GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioTurkeyBoss);
				}
			}
		}
	}
	
	public override void OnCollisionEnter2D(Collision2D coll){
		base.OnCollisionEnter2D(coll);
		
		CollideBump(coll);
	}
	
	private void OnCollisionStay2D (Collision2D coll) {
		CollideBump(coll);
	}
	
	/// <summary>
	/// Empty overrides, so finish lines and freezing have no effect on the turkey.
	/// </summary>
	public override void HitFinishLine () {}
	public override void HitFinishLineTrigger () {}

	public override void SetIceFrozen () {}
	public override void SetNotIceFrozen () {}

	public override bool Explode(){
		float fxDist = 1.0f;
		for (int i = 0; i < 4; i++) {
			Vector3 startDirValue = new Vector3(UnityEngine.Random.Range(-fxDist, fxDist), UnityEngine.Random.Range(-fxDist, fxDist), 0.0f);
			Vector3 startPosValue = startDirValue + gameObject.transform.position;
			FxSpawnHelp.staticThis.startDir = startDirValue;
			FxContainer.staticThis.explosionList.Spawn(startPosValue);
		}

		int totalRoses = 4;
		float roseAngle = 0.0f;
		// Four roses 90 degrees apart at 0.65 units: offsets (0.65,0), (0,0.65), (-0.65,0) and
		// (0,-0.65).
		float roseDelta = 360.0f / totalRoses;
		for (int i = 0; i < totalRoses; i++) {
			Vector3 move = new Vector3(0.65f, 0.0f, 0.0f);
			Vector3 angledMove = Quaternion.Euler(0, 0, roseAngle) * move;
			Vector3 newPos = gameObject.transform.position + angledMove;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(newPos);
			roseAngle += roseDelta;
		}
		
		TurnOff();
		return true;
	}
	
	/// <summary>
	/// Shoves the turkey 150 units away from the pusher with up to 25 random torque, but never
	/// turns it off; it returns true even with no pusher.
	/// </summary>
	public override bool Smashed (GameObject smashObj, GameObject pushObj) {
		Vector3 pushDir = new Vector3(0.0f, 0.0f, 0.0f);
		if (pushObj != null) {
			pushDir = gameObject.transform.position - pushObj.gameObject.transform.position;
		}
		if(pushDir.magnitude > 0.0f){
			float barrelPushMod = 150.0f;
			pushDir.Normalize();
			pushDir = barrelPushMod * pushDir;
			if(rigid2D != null){
				rigid2D.AddForce(new Vector2(pushDir.x, pushDir.y));
				
				float torqueMod = 25.0f;
				float pushTorque = UnityEngine.Random.Range(-torqueMod, torqueMod);
				rigid2D.AddTorque(pushTorque);
			}
		}

		return true;
	}
}
