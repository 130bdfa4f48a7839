/*
 * Makes a letter tile that can be dragged by touch or, on desktop platforms, by mouse. A press
 * moves it into TOUCH_DOWN, where Update sets the target to the pointer's world position each
 * frame. A release moves it to TOUCH_UP and sets the target back to the tile's starting position.
 * Every frame the tile closes half of the remaining gap to the target at z -10.
 */
using UnityEngine;

public class LetterGameFoundObj : MonoBehaviour
{
    ////////////////////////////
    enum STATES
    {
        WAITING,
        TOUCH_DOWN,
        TOUCH_UP,
    }
    STATES currentState;
    float currentStateTimer = 0;
    ////////////////////////////

    public TextMesh textMeshObj;
	
	/// <summary>
	/// Index passed to Input.GetTouch; it is taken from GameController.lastTouchIndex when the tile
	/// is pressed.
	/// </summary>
	int fingerId;

	Vector3 targetPos = new Vector3();
	Vector3 origPos = new Vector3();
    /// <summary>
    /// Set only by the desktop mouse handler; while dragging, it makes the tile follow the mouse
    /// position instead of a touch.
    /// </summary>
    bool mouseDown;
	
	void Start ()
    {
		targetPos = transform.position;
		targetPos.z = -4;
		origPos = transform.position;
        SetState(STATES.WAITING);
    }

    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTimer = 0;
    }

    public void SetLetter(string newLetter)
    {
        textMeshObj.text = newLetter;
    }

    public void OnTouchDown()
    {
        if (GameController.DebugLog)
            Debug.Log( name + " OnTouchDown1 " + GameController.lastTouchIndex);
        // Touch presses are ignored when no touches are active, because ProcessDown would
        // otherwise call Input.GetTouch.
        if (Input.touchCount > 0)
        {
            ProcessDown();
        }
    }

    public void OnTouchUp()
    {
        if (GameController.DebugLog)
            Debug.Log(name + " OnTouchUp1 " + GameController.lastTouchIndex);
        ProcessUp();
        mouseDown = false;
    }

	void ProcessDown()
	{     
 		// A second press while the tile is already held does nothing, so the finger index captured
 		// at the first press stays in use.
 		if (currentState != STATES.TOUCH_DOWN)
		{
			fingerId = GameController.lastTouchIndex;
            if (mouseDown)
            {
                targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                targetPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(fingerId).position);
            }
			if (GameController.DebugLog)
				Debug.Log(name+" ProcessDown " + fingerId);
			SetState(STATES.TOUCH_DOWN);
		}
	}

	void ProcessUp()
	{     
 		// A release with no matching press is ignored, so the tile keeps its current target.
 		if (currentState == STATES.TOUCH_DOWN)
		{
			fingerId = GameController.lastTouchIndex;
			if (GameController.DebugLog)
				Debug.Log(name+" ProcessUp " + fingerId);
			SetState(STATES.TOUCH_UP);
			targetPos = origPos;
		}
	}

   void OnTriggerStay(Collider other)
   {
        if (GameController.DebugLog) 
            Debug.Log(name + " OnTriggerStay " + other.gameObject.name);
   }
   
    public virtual void OnMouseDown()
    {
        // On other platforms these mouse callbacks do nothing.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            if (GameController.DebugLog)
                Debug.Log("OnMouseDown " + name);
            mouseDown = true;
            ProcessDown();
        }
    }

    public virtual void OnMouseUp()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            if (GameController.DebugLog)
                Debug.Log("OnMouseUp " + name);
            ProcessUp();
            mouseDown = false;
        }
    }
	
	void Update ()
    {
		switch (currentState)
		{
			case STATES.TOUCH_DOWN:
                if (mouseDown)
                {
                    targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
                else
                {
                    targetPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(fingerId).position);
                }
				break;
		}
		targetPos.z = -10;
		// Lerping by 0.5 each frame halves the remaining distance, so after three frames the tile
		// has covered 87.5 percent of the way.
		transform.position = Vector3.Lerp(transform.position, targetPos, 0.5f);
	}
}
