/*
 * A touch pad for one hoof that reports each tap to its PlayerTouchArea and pushes the hoof sprite
 * down; the sprite then eases back. While the pad is held, a timer repeats the tap every
 * HorsePlayer.extraTouchTimerMax seconds, resetting the area's whipcrack first. A mouse press taps
 * only off iPhone, while SetTouchDown and SetTouchUp set the held state without tapping.
 */
using UnityEngine;


public class hoofTouch : MonoBehaviour
{
	enum STATES {INIT, ACTIVE};
	enum TOUCH_STATES {UP, DOWN};
	
	float pushDownDist = -1.0f;
	Vector3 origPos;
	int touchedCount = 0;
	
	STATES currentState;
	TOUCH_STATES touchState;
	
	float touchStateTimer = 0;
	
	int touchIndex = -1;	// used for multi touch only
	float extraTouchTimer;
	
	public PlayerTouchArea parentArea;
	public GameObject hoofSprite;
	public int hoofTouchIndex;
	public HoofArrow hoofArrow;
	
	private void Awake()
	{
		// In INIT, Update keeps refreshing the start position until TurnOn switches the pad to
		// ACTIVE.
		origPos = this.gameObject.transform.position;
		SetState(STATES.INIT);
	}
	
	private void SetState(STATES newState)
	{
		currentState = newState;
	}
	
	private void SetTouchState(TOUCH_STATES newState)
	{
		touchState = newState;
		touchStateTimer = 0;
		extraTouchTimer = 0;
		switch(touchState)
		{
		case TOUCH_STATES.DOWN:
			hoofArrow.TurnOn();
			break;			
		case TOUCH_STATES.UP:
			hoofArrow.TurnOff();
			break;
		}
	}
	
	public void MoveSide(Vector2 sidePos)
	{
		// Moves in x and y only; the pad keeps its depth.
		this.gameObject.transform.position = this.gameObject.transform.position + new Vector3(sidePos.x, sidePos.y, 0f);
		origPos = this.gameObject.transform.position;
	}
	
	public void TurnOff()
	{
		this.gameObject.SetActive(false);
		// Forcing UP clears the hold timers and dims the arrow, so no hold carries over to the
		// next TurnOn.
		this.enabled = false;
		SetTouchState(TOUCH_STATES.UP);
	}
	
	public void TurnOn()
	{
		this.gameObject.SetActive(true);
		this.enabled = true;
		touchedCount = 0;
		SetState(STATES.ACTIVE);
		
		bool normalHud = true;
		// A dark HUD tints the sprite to 40% grey, otherwise to white; alpha is kept.
		normalHud = !GameController.staticGC.NeedsDarkHud();
		if(normalHud)
		{
			float hoofColorAmount = 1.0f;
			Material mat = hoofSprite.GetComponent<Renderer>().material;
			mat.color = new Color(hoofColorAmount, hoofColorAmount, hoofColorAmount, mat.color.a);
		}
		else
		{
			float hoofColorAmount = 0.4f;
			Material mat = hoofSprite.GetComponent<Renderer>().material;
			mat.color = new Color(hoofColorAmount, hoofColorAmount, hoofColorAmount, mat.color.a);
		}
	}
		
	private void Update()
	{
		switch(currentState)
		{
		case STATES.INIT:
			origPos = this.gameObject.transform.position;
			hoofSprite.gameObject.transform.position = this.gameObject.transform.position;
			break;
		case STATES.ACTIVE:
			// Each frame the sprite moves halfway to the pad in x and y, so after a tap the
			// one-unit gap shrinks to 0.5, then 0.25, and so on.
			hoofSprite.gameObject.transform.position = new Vector3(
				Mathf.Lerp(hoofSprite.gameObject.transform.position.x, this.gameObject.transform.position.x, 0.5f),
				Mathf.Lerp(hoofSprite.gameObject.transform.position.y, this.gameObject.transform.position.y, 0.5f),
				hoofSprite.gameObject.transform.position.z);
			break;
		}
		
		touchStateTimer += Time.deltaTime;
		switch(touchState)
		{
		case TOUCH_STATES.DOWN:
			// In single player the hold timer advances by the player's scaled delta time.
			if(GameController.staticGC.singlePlayer && (GameController.staticGC.GetCurrentPlayer() != null))
			{
				extraTouchTimer += GameController.staticGC.GetCurrentPlayer().GetScaledDeltaTime();
			}
			else
			{
				extraTouchTimer += Time.deltaTime;
			}
			
			if(extraTouchTimer > HorsePlayer.extraTouchTimerMax)
			{
				// Subtracting keeps the overflow: with a max of 0.3 and a total of 0.35, the next
				// repeat starts from 0.05.
				extraTouchTimer -= HorsePlayer.extraTouchTimerMax;
				parentArea.WhipcrackReset();
				
				// use this to force whipcrack
				Touched();
			}

			break;
		}
	}
		
	public int TouchedCount()
	{
		return touchedCount;
	}
	
	public void Touched()
	{
		touchedCount++;
		// Pad index 0 is the left hoof; any other index is the right.
		parentArea.HoofTouched((hoofTouchIndex == 0)? PlayerTouchArea.HOOF_TOUCH.LEFT : PlayerTouchArea.HOOF_TOUCH.RIGHT);
		
		Vector3 downPos = new Vector3(0, pushDownDist, 0);
		// The push is rotated by the pad's z angle, so the sprite drops one unit along the pad's
		// own down direction.
		downPos = Quaternion.Euler(0, 0, base.transform.eulerAngles.z)*downPos;
		hoofSprite.gameObject.transform.position = this.gameObject.transform.position + downPos;
	}

	public void SetTouchUp(int newTouchIndex)
	{
			// Ignored unless held, so a repeated release does nothing.
			if(touchState == TOUCH_STATES.DOWN)
			{
				SetTouchState(TOUCH_STATES.UP);
				touchIndex = -1;
			}
	}
	
	public void SetTouchDown(int newTouchIndex)
	{
			// A second press while held keeps the first touchIndex and does not restart the timer.
			if(touchState != TOUCH_STATES.DOWN)
			{
				touchIndex = newTouchIndex;
				SetTouchState(TOUCH_STATES.DOWN);
			}
	}
	
	public void OnMouseDown()
	{
			// A mouse press taps at once and starts the hold; on iPhone it is ignored.
			if(Application.platform != RuntimePlatform.IPhonePlayer)
			{
				Touched();
				SetTouchState(TOUCH_STATES.DOWN);
			}
	}

	public void OnMouseUp()
	{
		SetTouchState(TOUCH_STATES.UP);
	}
	
}
