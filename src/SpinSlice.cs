using UnityEngine;

/// <summary>
/// One wheel slice: shows a prize name, art and colour, and its trim and stars flash briefly when
/// touched.
/// </summary>
public class SpinSlice : MonoBehaviour {

	public GameObject pegObj;	
	enum STATES{OFF, ON};
	STATES currentState;
	float currentStateTime = 0;
	public enum PRIZE_TYPE{GOLD, ROSES_SMALL, ROSES_LARGE, TWO_GOLD, BLANK, ROSES_MEDIUM, SPIN_AGAIN};
	PRIZE_TYPE prizeType;
	
	public static int roseSmallAmount = 5;
	public static int roseMediumAmount = 20;
	public static int roseLargeAmount = 50;
	
	/// <summary>
	/// Order must match PRIZE_TYPE, since the prize value is used as the index; BLANK has an empty
	/// label.
	/// </summary>
	string [] nameList = new string[]{
	"Gold", 
	roseSmallAmount + " Roses", 
	roseLargeAmount + " Roses", 
	"2 Gold",
	"",
	roseMediumAmount + " Roses", 	
	"Spin Again"};
	
	public GameObject artObjGroup;
	public TextMesh nameText;
	
	public GameObject trimObj;	
	public GameObject topSliceObj;
	public GameObject normalStars;
	public GameObject brightStars;
	
	/// <summary>
	/// Also indexed by PRIZE_TYPE, so it needs seven entries in enum order.
	/// </summary>
	public Color[] sliceColor = new Color[] {new Color(0.99607843f, 0.99215686f, 0.5529412f, 1),// gold
											new Color(1.0f, 0.5803922f, 0.69411767f, 1), // pink
											new Color(1.0f, 0.5803922f, 0.69411767f, 1), // pink
											new Color(0.99607843f, 0.99215686f, 0.5529412f, 1),// gold
											new Color(1.0f, 1.0f, 1.0f, 1), // white
											new Color(1.0f, 0.5803922f, 0.69411767f, 1), // pink
											new Color(0.5803922f, 1f, 0.6f, 1), // greenish
											}; 
	Color starNormalOn = new Color(1, 1, 0, 1);
	Color starNormalOff = new Color(0.7254902f, 0.5686275f, 0.0f, 1);
	Color trimColorOff = new Color(0.42745098f, 0.42745098f, 0.42745098f, 1);
	Color trimColorOn = new Color(1, 1, 1, 1);
	float onTime = 0.1f;
	
	void Start () 
	{
	
	}
	
	void SetState(STATES newState)
	{
		currentState = newState;
		currentStateTime = 0;
		
		switch(currentState)
		{
		case STATES.OFF:
			brightStars.SetActive(false);
			break;
		case STATES.ON:
			trimObj.GetComponent<Renderer>().material.color = trimColorOn;
			brightStars.SetActive(true);
			normalStars.GetComponent<Renderer>().material.color = starNormalOn;
			break;
		}
	}

	public PRIZE_TYPE GetPrizeType()
	{
		return prizeType;
	}
	
	public void SetPrizeType(PRIZE_TYPE newPrize)
	{
		prizeType = newPrize;
		nameText.text = nameList[(int)prizeType];
		
		int counter = 0;
		// Child order under artObjGroup must match PRIZE_TYPE; only the child at the prize's index
		// stays shown.
		foreach(Transform child in artObjGroup.transform)
		{			
			if(counter == (int)prizeType)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
			
			counter ++;
		}
		
		trimObj.GetComponent<Renderer>().material.color = trimColorOff;
		topSliceObj.GetComponent<Renderer>().material.color = sliceColor[(int)prizeType];
	}
		
	public void WheelTouched()
	{
		SetState(STATES.ON);
	}
		
	void Update()
	{
		currentStateTime += Time.deltaTime;
		
		switch(currentState)
		{
			case STATES.OFF:
				
				Color currColor = trimObj.GetComponent<Renderer>().material.color;				
				float lerpNum = 0.2f;
		
				// Each frame moves 20% closer to the off colour, so the fade depends on frame
				// rate; the rebuilt colour has alpha 1.
				trimObj.GetComponent<Renderer>().material.color = new Color(Mathf.Lerp(currColor.r, trimColorOff.r, lerpNum),
															Mathf.Lerp(currColor.g, trimColorOff.g, lerpNum),
															Mathf.Lerp(currColor.b, trimColorOff.b, lerpNum));
				
				currColor = normalStars.GetComponent<Renderer>().material.color;		
				normalStars.GetComponent<Renderer>().material.color = new Color(Mathf.Lerp(currColor.r, starNormalOff.r, lerpNum),
																Mathf.Lerp(currColor.g, starNormalOff.g, lerpNum),
																Mathf.Lerp(currColor.b, starNormalOff.b, lerpNum));
				
				break;
		
			case STATES.ON:
				
				// Stays lit for 0.1 s after the last touch; another touch restarts the timer.
				if(currentStateTime > onTime)
				{
					SetState(STATES.OFF);
				}								
				break;

		}
	}	
}
