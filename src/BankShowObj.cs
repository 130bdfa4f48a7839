/*
 * Shows a gold or red rose total in a TextMesh and animates changes to it. In WATCH it polls the
 * GameController total. When that total differs from the shown one, it switches to COUNT_UP or
 * COUNT_DOWN, which step the shown number by one every countTimerMax seconds while pulsing the
 * text scale, then return to WATCH. SnapTo jumps straight to the current total with no animation,
 * and goldBank picks which total is read.
 */
using UnityEngine;

public class BankShowObj : MonoBehaviour 
{
	public TextMesh roseCount;
	public bool goldBank = true;

	/// <summary>
	/// roseCountCurrent is the number on screen, and newRoseCount is the total it counts toward.
	/// </summary>
	int roseCountCurrent;
	float countTimer;
	/// <summary>
	/// Seconds per one-unit step, so a change of 20 roses animates over roughly 20 × 0.05 = 1
	/// second.
	/// </summary>
	float countTimerMax = 0.05f;

	protected float baseScaleX = 1f;	// base scale x
	protected float baseScaleY = 1f;	// base scale y
	protected float scaleUpSize = 0.5f; //how WIDE can the hitbox grow?

	//	STATES  ------------------------
	enum STATES
	{
		WATCH,
		COUNT_UP,
		COUNT_DOWN
	};

	STATES	currentState;				// my current state
	float 	currentStateTimer;			// the timer for keeping track of how long we have been in our current state
	int newRoseCount;

	void SetState( STATES newState )
	{
		currentState = newState;
		currentStateTimer = 0.0f;

		switch(currentState)
		{
			case STATES.WATCH:{
				// Entering WATCH restores the base scale, undoing the pulse left by the counting
				// states.
				roseCount.gameObject.transform.localScale = new Vector3(baseScaleX,baseScaleY,1f);
			}break;
		}
	}

	//	MISC  ------------------------

	public void SnapTo()
	{
		if(goldBank == true)
		{
			roseCountCurrent = GameController.staticGC.GetGoldRoseCountTotal();
			// Matching the target to the shown value stops WATCH from starting a count and makes a
			// running count end at its next step.
			newRoseCount = roseCountCurrent;
			roseCount.text = "" + roseCountCurrent;
		}
		else
		{
			roseCountCurrent = GameController.staticGC.GetRedRoseCountTotal();
			newRoseCount = roseCountCurrent;
			roseCount.text = "" + roseCountCurrent;
		}
	}

	//	UPDATE  ------------------------
	void Update() 
	{
		if(this.gameObject.activeSelf == true)
		{
			currentStateTimer += Time.deltaTime;

			switch(currentState)
			{
				case STATES.WATCH:
				{
					if(goldBank == true)
					{
						int tempCount = GameController.staticGC.GetGoldRoseCountTotal();
						// The target is stored before SetState so the count state knows where to
						// stop; equal totals stay in WATCH.
						if(tempCount>roseCountCurrent)
						{
							newRoseCount = tempCount;
							SetState(STATES.COUNT_UP);
						}
						else if(tempCount<roseCountCurrent)
						{
							newRoseCount = tempCount;
							SetState(STATES.COUNT_DOWN);
						}
					}
					else
					{
						int tempCount = GameController.staticGC.GetRedRoseCountTotal();
						if(tempCount>roseCountCurrent)
						{
							newRoseCount = tempCount;
							SetState(STATES.COUNT_UP);
						}
						else if(tempCount<roseCountCurrent)
						{
							newRoseCount = tempCount;
							SetState(STATES.COUNT_DOWN);
						}
					}

				}break;
				case STATES.COUNT_UP:{

					// keep growing this outline
					float percent = Mathf.Lerp(0f,scaleUpSize,(countTimer/countTimerMax));
					float scaleFinal = 1f + percent;
					roseCount.gameObject.transform.localScale = new Vector3(baseScaleX *scaleFinal,baseScaleY *scaleFinal, 1f);
					
					// keep counting the rose count as it goes on up
					countTimer += Time.deltaTime;
					if(countTimer > countTimerMax)
					{

						countTimer = 0.0f;
						// newRoseCount is not re-read while counting, so a later change to the
						// total is picked up by WATCH after this count ends.
						if(newRoseCount>roseCountCurrent)
						{
							roseCountCurrent++;
							if(goldBank == true)
								roseCount.text = "" + roseCountCurrent;
							else
								roseCount.text = "" + roseCountCurrent;
						}
						else
						{
							SetState(STATES.WATCH);
						}
					}
				}break;
				case STATES.COUNT_DOWN:{

					// keep growing this outline
					float percent = Mathf.Lerp(0f,scaleUpSize,(countTimer/countTimerMax));
					float scaleFinal = 1f + percent;
					roseCount.gameObject.transform.localScale = new Vector3(baseScaleX *scaleFinal,baseScaleY *scaleFinal, 1f);
					
					// keep counting the rose count as it goes on down
					countTimer += Time.deltaTime;
					if(countTimer > countTimerMax)
					{
						
						countTimer = 0.0f;
						if(newRoseCount<roseCountCurrent)
						{
							roseCountCurrent--;
							if(goldBank == true)
								roseCount.text = "" + roseCountCurrent;
							else
								roseCount.text = "" + roseCountCurrent;
						}
						else
						{
							SetState(STATES.WATCH);
						}
					}
				}break;
			}

		}
	}
}
