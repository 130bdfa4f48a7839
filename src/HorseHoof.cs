/*
 * Animates a hoof. SetAddForce pins it at a world point for plantTime. The hoof then returns to
 * its rest local position as the pushed offset eases back to zero. Timing uses the player's scaled
 * delta in single player.
 */
using UnityEngine;

public class HorseHoof : MonoBehaviour
{
	enum STATE{INIT, DOWN, UP};

	STATE currentState;
	float currentStateTime;
	Vector3 addForcePos;
	Vector3 plantPos;
	float plantAngle;
	
	Vector3 forceVel = new Vector3();
	float forceTime = 0.1f;
	float plantTime = 0.07f;
	
	public Vector3 origLocalPos = new Vector3(-0.5f,0.3f,0);

	void Start()
	{
	}
	
	private void SetState(STATE newState)
	{
		currentStateTime = 0;
		currentState = newState;
		switch(currentState)
		{
		case STATE.DOWN:
			plantAngle = base.transform.parent.eulerAngles.z;
			break;
		}
	}
	
	public void SetAddForce(Vector3 newAdd)
	{
		addForcePos = newAdd; 	// local
		// The local push is rotated by the hoof's own z angle to find the world point where it
		// plants.
		plantPos = base.transform.position + Quaternion.Euler(0, 0, base.transform.eulerAngles.z)*newAdd;
		SetState(STATE.DOWN);
	}
	
	void Update()
	{
		// Single player uses the player's scaled delta time so planting follows the game speed.
		if(GameController.staticGC.singlePlayer && (GameController.staticGC.GetCurrentPlayer() != null))
		{
			currentStateTime += GameController.staticGC.GetCurrentPlayer().GetScaledDeltaTime();
		}
		else
		{
			currentStateTime += Time.deltaTime;
		}
		switch(currentState)
		{
		case STATE.INIT:
			plantPos = base.transform.position;
			SetState(STATE.UP);
			break;
		case STATE.DOWN:
			base.transform.position = plantPos;
			if(currentStateTime > plantTime)
			{
				SetState(STATE.UP);
			}
			break;
		case STATE.UP:
			base.transform.localPosition = addForcePos + origLocalPos;
			// SmoothDamp with a 0.1 s smooth time shrinks the offset toward zero, so the hoof
			// settles back at origLocalPos.
			addForcePos = Vector3.SmoothDamp(addForcePos, Vector3.zero, ref forceVel, forceTime);
			break;
		}
	}
}
