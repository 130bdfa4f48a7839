/*
 * Shows an integer distance on the TextMesh fetched in Awake, updated only through SetDistance.
 */
using UnityEngine;

public class GoalFlagDistance : MonoBehaviour
{
	private TextMesh textMesh;
	public int distance = 10;
	
	private void Awake()
	{
		textMesh = this.gameObject.GetComponent<TextMesh>();
	}
	public void SetDistance(int newDist)
	{
		distance = newDist;
		textMesh.text = ""+distance;
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
