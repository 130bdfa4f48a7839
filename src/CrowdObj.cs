/*
 * Animates three crowd sprites that jiggle inside a small square around their local position and
 * move faster when a player horse comes near. During a race, CheckHorseInRange runs every 0.1
 * seconds and sets the target speed factor to 1 if any active player is within crowdCheerDist,
 * otherwise to 0.1. Update eases the real factor toward that target and bounces each sprite off
 * the edges of the square. Nothing moves while the race is not running.
 */
using UnityEngine;

public class CrowdObj : MonoBehaviour
{
	private const int crowdNum = 3;
	public GameObject[] crowdSprite = new GameObject[crowdNum];
	float jiggleSpeed = 2.0f;
	Vector3[] startPos = new Vector3[crowdNum];
	Vector3[] jiggleVel = new Vector3[crowdNum];
	public float jiggleRange = 0.05f;
	
	float timeMod = 1.0f;
	float timeModTarget = 0.1f;
	
	float crowdCheerDist = 3f;
	/// <summary>
	/// Starting the timer at its maximum makes the first race frame check the players at once.
	/// </summary>
	float checkHorseTime = 0.1f;
	float checkHorseTimeMax = 0.1f;

	void Start ()
	{
		for (int i=0; i<jiggleVel.Length; i++){
			if (crowdSprite[i]!=null){
				this.startPos[i] = crowdSprite[i].transform.position;
			}
			// Each sprite gets a random direction scaled to length jiggleSpeed; the zero check
			// skips scaling if both random values come out zero.
			jiggleVel[i] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
			if (jiggleVel[i]!=Vector3.zero){
				jiggleVel[i].Normalize();
				jiggleVel[i] *= jiggleSpeed;
			}
		}
	}
	
	void GoCrazy()
	{
		this.timeModTarget = 1f;
	}
	
	void CalmDown()
	{
		this.timeModTarget = 0.1f;
	}

	void CheckHorseInRange()
	{
		HorsePlayer[] players = GameController.staticGC.GetPlayers();
		bool inCrowd = false;
		for (int i=0; i<players.Length; i++){
			if (players[i]!=null && players[i].gameObject.activeSelf){
				float dist = Vector2.Distance(players[i].transform.position, transform.position);
				if (dist < crowdCheerDist){
					inCrowd = true;
				}
			}
		}
		
		if (inCrowd){
			GoCrazy();
		}else{
			CalmDown();
		}
	}
	
	void Update ()
	{
		if (GameController.staticGC.RaceRunning()){
			// Each frame closes 0.8% of the remaining gap, so easing depends on frame rate; going
			// from 0.1 toward 1, half the gap closes after about 86 frames.
			this.timeMod = Mathf.Lerp(this.timeMod, this.timeModTarget, 0.008f);
			this.checkHorseTime += Time.deltaTime;
			if (this.checkHorseTime >= this.checkHorseTimeMax){
				this.checkHorseTime = 0.0f;
				CheckHorseInRange();
			}
			for (int i=0; i<crowdSprite.Length; i++){
				if (crowdSprite[i]!=null){
					Vector3 useWay = crowdSprite[i].transform.localPosition;
					useWay.x += this.timeMod*jiggleVel[i].x*Time.deltaTime;
					// The position is clamped to ±jiggleRange, and the velocity flips only while
					// it still points outward, so each axis bounces inside the square without
					// sticking at an edge.
					if (useWay.x>this.jiggleRange){
						useWay.x = this.jiggleRange;
						if (jiggleVel[i].x>0){
							jiggleVel[i].x = -jiggleVel[i].x;
						}
					}
					if (useWay.x<-this.jiggleRange){
						useWay.x = -this.jiggleRange;
						if (jiggleVel[i].x<0){
							jiggleVel[i].x = -jiggleVel[i].x;
						}
					}
					useWay.y += this.timeMod*jiggleVel[i].y*Time.deltaTime;
					if (useWay.y>this.jiggleRange){
						useWay.y = this.jiggleRange;
						if (jiggleVel[i].y>0){
							jiggleVel[i].y = -jiggleVel[i].y;
						}
					}
					if (useWay.y<-this.jiggleRange){
						useWay.y = -this.jiggleRange;
						if (jiggleVel[i].y<0){
							jiggleVel[i].y = -jiggleVel[i].y;
						}
					}
					crowdSprite[i].transform.localPosition = useWay;
				}
			}
		}
	}
}
