/*
 * Drags a row of horses sideways with the mouse on desktop platforms or with one touch, then lets
 * it coast and settle within bounds. The down handlers store the start point, and Update turns
 * each frame's pointer motion into an x shift of slideHorseAll. It then decays that shift for
 * momentum and softly clamps the row's x between -farSizeX-1 and 1. SetDeltaTouchPos and
 * SnapDeltaTouchPos let other code push or place the row directly.
 */
using UnityEngine;

public class SlideHorseGroup : MonoBehaviour 
{
	Vector2 deltaTouchPos = new Vector2();
	Vector2 lastTouchPos = new Vector2();
	bool touchingDown;
	bool mouseDown;
	Vector3 lastRealTouchVec;
	
	public GameObject slideHorseAll;
	/// <summary>
	/// Extra travel to the left. With 3, the row settles between x -4 and 1.
	/// </summary>
	public float farSizeX = 3;
	
	public void SnapDeltaTouchPos( Vector2 newpos )
	{
		// Sets the whole position from a Vector2, so z becomes 0.
		slideHorseAll.transform.position = newpos;
	}
	
	public void SetDeltaTouchPos( Vector2 newDelta )
	{
		// Besides this immediate shift, the stored delta keeps driving Update's coasting.
		deltaTouchPos = newDelta;
		slideHorseAll.transform.position += new Vector3(deltaTouchPos.x,0f,0f);
	}
	// Update is called once per frame
	void Update () 
	{
		if ( mouseDown )
		{
			// Mouse delta is measured in world units, as on the touch path.
			deltaTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.ScreenToWorldPoint(lastTouchPos);
			lastTouchPos = Input.mousePosition;
		}
		else if ( touchingDown )
		{
			if (Input.touches.Length >= 1)
			{
				deltaTouchPos = Input.GetTouch(0).position - lastTouchPos;
				lastTouchPos = Input.GetTouch(0).position;
				
				// The screen-space delta above is replaced by the change in x of the touch's world
				// point relative to this object, so only horizontal motion moves the row.
				Vector3 curRealTouchVec = Camera.main.ScreenToWorldPoint(lastTouchPos) - transform.position;
				curRealTouchVec.z = 0;
				deltaTouchPos = new Vector2(curRealTouchVec.x-lastRealTouchVec.x, 0);
				lastRealTouchVec = curRealTouchVec;
			}
			else
			{
				// Losing all touches ends the drag as if the finger had lifted.
				OnTouchUp();
			}
		}
		
		slideHorseAll.transform.position += new Vector3(deltaTouchPos.x,0f,0f);
		
		// Each frame keeps 90% of the delta, so after release a shift of 1 becomes 0.9, then 0.81,
		// and so on.
		deltaTouchPos = Vector2.Lerp( deltaTouchPos, Vector2.zero, 0.1f );
		
		float offF = 1;
		
		float lerpSpeed = 0.5f;
		//clip it
		
		if (slideHorseAll.transform.position.x > offF)
		{
			
			// Past the right edge, the row moves halfway back each frame: from x 2 to 1.5, then
			// 1.25.
			slideHorseAll.transform.position = new Vector3 ( Mathf.Lerp( slideHorseAll.transform.position.x, offF, lerpSpeed ), 
			                                                slideHorseAll.transform.position.y,
			                                                slideHorseAll.transform.position.z);
		}
		else if (slideHorseAll.transform.position.x < -farSizeX-offF)
		{
			slideHorseAll.transform.position = new Vector3 ( Mathf.Lerp( slideHorseAll.transform.position.x, -farSizeX-offF, lerpSpeed ), 
			                                                slideHorseAll.transform.position.y,
			                                                slideHorseAll.transform.position.z);
		}
	}
	
	public virtual void OnMouseDown()
	{
		// Mouse handling is limited to desktop players and editors. Other platforms go through
		// OnTouchDown and OnTouchUp.
		if (Application.platform == RuntimePlatform.OSXEditor || 
			Application.platform == RuntimePlatform.OSXPlayer || 
			Application.platform == RuntimePlatform.LinuxPlayer || 
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			touchingDown = true;
			mouseDown = true;
			
			deltaTouchPos = Vector2.zero;
			lastTouchPos = Input.mousePosition;
			
			lastRealTouchVec = Camera.main.ScreenToWorldPoint(lastTouchPos) - transform.position;
			lastRealTouchVec.z = 0;
		}
	}
	
	public virtual void OnMouseUp()
	{
		if (Application.platform == RuntimePlatform.OSXEditor || 
			Application.platform == RuntimePlatform.OSXPlayer || 
			Application.platform == RuntimePlatform.LinuxPlayer || 
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			touchingDown = false;
			mouseDown = false;
		}
	}
	
	public virtual void OnTouchDown()
	{
		touchingDown = true;
		
		deltaTouchPos = Vector2.zero;
		// Reads touch 0, so this must be called while a touch exists.
		lastTouchPos = Input.GetTouch(0).position;
		
		lastRealTouchVec = Camera.main.ScreenToWorldPoint(lastTouchPos) - transform.position;
		lastRealTouchVec.z = 0;
	}
	
	public virtual void OnTouchUp()
	{
		{
			touchingDown = false;
		}
	}
}
