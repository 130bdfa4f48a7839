/*
 * Animates a candle flicker by wobbling the glow around the candle and pulsing the flame's scale
 * with sine waves.
 */
using UnityEngine;

public class CandleObj : MonoBehaviour
{
	public GameObject flameObj;
	public GameObject glowObj;

	float timeSpeed = 1f;
	float timeCheck;
	
	void Start ()
	{
		// A random phase and a speed between 0.8 and 1.2 keep neighbouring candles out of step.
		timeCheck = Random.Range(0,1000f);
		timeSpeed = Random.Range(-0.2f,0.2f) + 1f;
	}

	void Update ()
	{
		timeCheck += Time.deltaTime;
		// The glow drifts up to 0.03 in x and 0.02 in y, sitting 0.2 nearer the camera; flame
		// width varies from 0.85 to 1.15 and height from 0.9 to 1.1.
		glowObj.transform.position = transform.position + new Vector3( Mathf.Sin(5f*timeSpeed*timeCheck)*0.03f,
		                                                               Mathf.Sin(3f*timeSpeed*timeCheck+0.5f)*0.02f,
		                                                              -0.2f);
		flameObj.transform.localScale = new Vector3( 1f + Mathf.Sin(6f * timeSpeed * timeCheck) * 0.15f,
		                                            1f + Mathf.Sin(5f*timeSpeed*timeCheck+0.5f) * 0.1f,
		                                            1f);

	}
}
