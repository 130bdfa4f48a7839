/*
 * A button that must be held. A press enters BUTTON_DOWN, where the button grows slightly and
 * shows its hold text. After buttonHoldTime seconds it fires and hides itself. A mouse or touch
 * release before then returns it to WAIT.
 */
using UnityEngine;

public class HoldButton : ButtonBase
{
	public enum STATE
	{
		INIT,
		WAIT,
		BUTTON_DOWN,
		BUTTON_UP
	};
	
	public TextMesh holdText;
	public float buttonHoldTime = 1.0f;
	
	public STATE currentState;
	public float currentStateTime = 0;
	
	public override void Start()
	{
		base.Start();
		holdText.gameObject.SetActive(false);
		SetState(STATE.WAIT);
	}

	public void SetState(STATE newState)
	{
		
		// before switch state
		switch(currentState)
		{
		case STATE.BUTTON_DOWN:
			holdText.gameObject.SetActive(false);
			this.gameObject.transform.localScale = new Vector3(baseScaleX, baseScaleY, 1.0f);
			break;
		}
		
		currentState = newState;
		currentStateTime = 0;
		
		switch(currentState)
		{
		case STATE.BUTTON_DOWN:
			holdText.gameObject.SetActive(true);
			break;
		case STATE.BUTTON_UP:
			break;
		}
	}
	
	public override void ActivateButton()
	{
		// An inactive button ignores the call, so a later trigger after it has hidden does
		// nothing.
		if(this.gameObject.activeSelf == false)
		{
			return;
		}
		
		base.ActivateButton();
		this.gameObject.SetActive(false);
	}
	
	public override void Update()
	{
		base.Update();
		currentStateTime += Time.deltaTime;
		
		switch(currentState)
		{
		case STATE.BUTTON_DOWN:
			
			float scaleAmt = 0.1f;
			// The scale grows linearly to 1.1 over the hold; Lerp clamps, so 0.5 s into a 1.0 s
			// hold gives 1.05.
			float scaleAmount = 1.0f + Mathf.Lerp(0.0f, scaleAmt, currentStateTime / buttonHoldTime);
			this.gameObject.transform.localScale = new Vector3(baseScaleX*scaleAmount, baseScaleY*scaleAmount, 1.0f);
			
			if(currentStateTime > buttonHoldTime)
			{
				ActivateButton();
				SetState(STATE.WAIT);
			}
			break;
		}
	}
	
	public void RemoveDuringMenu()
	{
		// Only an idle button is hidden; one being held stays.
		if(currentState != STATE.WAIT)
		{
			return;
		}
		
		this.gameObject.SetActive(false);
	}
	
	public override void ProcessButtonDown()
	{
		SetState(STATE.BUTTON_DOWN);
	}

	/// <summary>
	/// A mouse or touch release goes back to WAIT; both stop the hold before it fires.
	/// </summary>
	public virtual void OnMouseUp()
	{
		SetState(STATE.WAIT);
	}
	
	public virtual void OnTouchUp()
	{
		SetState(STATE.WAIT);
	}
}
