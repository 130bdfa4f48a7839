/*
 * Base for pooled effects. TurnOn places the object, randomizes its rotation, marks it ACTIVE and
 * shows one random child as its art. The default Update fades that art linearly over lifetime and
 * then turns it off. TurnOff moves it by GameController.turnOffPos, deactivates it and, if
 * destroyTurnOff is set, destroys it.
 */
using UnityEngine;

public class FxSpawnObj : MonoBehaviour {

	public enum STATES{OFF, ACTIVE};
	
	public STATES currentState;
	
	public float currentStateTimer;
	
	public GameObject activeArtObj;
	
	public float lifetime = 0.2f;
	
	/// <summary>
	/// TurnOn picks a rotation within plus or minus this many degrees.
	/// </summary>
	public float angleRange = 360.0f;
	
	public bool destroyTurnOff = false;
	
	public virtual void SetState(STATES newState)
	{
		currentState = newState;
		currentStateTimer = 0;
	}
	
	/// <summary>
	/// FxSpawnList uses this to find a free entry.
	/// </summary>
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
		
		if(destroyTurnOff)
		{
			Destroy(gameObject);	
		}
	}
	
	protected void PickArt()
	{
		// Hides and counts every child, then shows the r-th; at least one child is needed so
		// activeArtObj gets set.
		int numChildren = 0;
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
			numChildren ++;
		}

		int r = Random.Range(0,numChildren);
		int count = 0;
		foreach (Transform child in transform)
		{
			if(r == count)
			{
				child.gameObject.SetActive(true);
				activeArtObj = child.gameObject;
			}
			count ++;

		}
		
		activeArtObj.transform.GetComponent<Renderer>().material.color = new Color(1,1,1,1);
	}
	
	public virtual void TurnOn(Vector3 startPos)
	{
		transform.position = startPos;
		gameObject.SetActive(true);
		
		transform.eulerAngles = new Vector3(0,0, Random.Range(-angleRange, angleRange));
		SetState(STATES.ACTIVE);
		
		PickArt();
	}
	
	// Update is called once per frame
	public virtual void Update () {
		currentStateTimer += Time.deltaTime;
		switch(currentState)
		{
		case STATES.ACTIVE:
			
			// Alpha falls linearly; with the default lifetime of 0.2 it is 0.5 at 0.1 s.
			activeArtObj.transform.GetComponent<Renderer>().material.color = new Color(1,1,1, 1 - currentStateTimer/lifetime);
				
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
