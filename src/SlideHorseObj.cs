/*
 * Builds the display for one breed by parenting a copy of that breed's horse prefab, one unit
 * lower in z, to this object.
 */
using UnityEngine;

public class SlideHorseObj : MonoBehaviour 
{
	void Awake () 
	{
	}
	
	public GameController.BREED_TYPE breedType;
	public HorsePlayer horseArt;
	
	public int cost = 1;
	
	public void InitHorse(int newIndex)
	{
		// newIndex serves both as the breed value and as the index into horsePlayerCopy, so the
		// two must line up.
		breedType = (GameController.BREED_TYPE)newIndex;

		Vector3 newpos = transform.position + new Vector3(0,0,-1);

		
		horseArt = Instantiate(GameController.staticGC.horsePlayerCopy[newIndex], newpos, Quaternion.identity);
		horseArt.transform.parent = transform;
		horseArt.SetPlayerNum(0);
		horseArt.GetComponent<CircleCollider2D>().radius = 0.01f;

		horseArt.SetFirstGoal(null);
		horseArt.ToggleHoofArrows(false);
		horseArt.gameObject.transform.eulerAngles = new Vector3( 0f, 0f, 89f );

		horseArt.gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
