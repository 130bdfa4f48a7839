/*
 * A gold rose pickup that reports collection to the game controller, ignores attraction, and while
 * the race runs pulses its art scale and spins its light.
 */
using UnityEngine;

public class GoldRoseCollect : RoseCollect
{
	public GameObject roseArt;
	public GameObject lightArt;
	
	public override void DidCollect()
	{
		GameController.staticGC.AddGoldRoseCollect();
	}
	
	public override void SetAttract(GameObject newDestObj)
	{
		return;
	}
	
	public override void Update()
	{
		float scaleChange;
		
		if(GameController.staticGC.RaceRunning() == false)
		{
		 	return;
		}
	
		base.Update();
		
		liveTime += Time.deltaTime;
		scaleChange = 0.4f;
		float scaleEffect = scaleChange*Mathf.Sin(2*liveTime);
		// The scale swings around 1.7 (1.5 + 0.2) by ±0.4, so between 1.3 and 2.1.
		float scaleAmount = 1.5f + scaleChange*0.5f + scaleEffect;  
		if(icedFrozen == false)
		{
			roseArt.transform.localScale = new Vector3(scaleAmount, scaleAmount, 1.0f);
		}
		
		lightArt.transform.eulerAngles = new Vector3(0, 0, 30*liveTime);
	}
}
