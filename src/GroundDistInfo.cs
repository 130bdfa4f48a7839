/*
 * Before each race, places the best and last distance labels and puts a marker group at the height
 * of the best distance. During the race it hides that marker and plays a sound once the player
 * climbs past it.
 */
using UnityEngine;

public class GroundDistInfo : MonoBehaviour
{
	public RaceDistText textBestDist;
	public RaceDistText textBestLast;
	public GameObject textBestDistMarkerGroup;
	public RaceDistText textBestDistMarker;

	void Start ()
	{

	}
	
	public void PrepForRace()
	{
		// Distances of 1.0 or less hide their labels, so a zero record shows nothing.
		float hideDist = 1.0f;
		textBestDist.PrepDistForDraw(GameController.staticGC.raceRunDistBEST);
		textBestLast.PrepDistForDraw(GameController.staticGC.raceRunDistLast);
		textBestDistMarker.PrepDistForDraw(GameController.staticGC.raceRunDistBEST);
		
		textBestLast.gameObject.SetActive( GameController.staticGC.raceRunDistLast > hideDist );
		textBestDist.gameObject.SetActive( GameController.staticGC.raceRunDistBEST > hideDist  );
		textBestDistMarker.gameObject.SetActive( GameController.staticGC.raceRunDistBEST > hideDist  );
		textBestDistMarkerGroup.gameObject.SetActive( GameController.staticGC.raceRunDistBEST > hideDist );
		// The marker's y equals the best distance, so it lines up with the height the player must
		// beat.
		textBestDistMarkerGroup.gameObject.transform.position = new Vector3(0, GameController.staticGC.raceRunDistBEST, textBestDistMarkerGroup.gameObject.transform.position.z);
		
		// While the solo race count is two or less, all four are hidden whatever the checks above
		// decided.
		if(GameController.staticGC.racesRunCountSolo <= 2)
		{
			textBestLast.gameObject.SetActive(false);
			textBestDist.gameObject.SetActive(false);
			textBestDistMarker.gameObject.SetActive(false);
			textBestDistMarkerGroup.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Once the group is hidden this check stops, so the new-best sound plays at most once per
		// PrepForRace.
		if(textBestDistMarkerGroup.gameObject.activeSelf == false)
		{
			return;
		}
			
		if(GameController.staticGC.RaceRunning() == false)
		{
		 	return;
		}
		
		if(GameController.staticGC.GetCurrentPlayer().transform.position.y > GameController.staticGC.raceRunDistBEST)
		{
			textBestDistMarkerGroup.gameObject.SetActive(false);
			GameController.staticGC.PlayAudioClip(GameController.staticGC.audioNewBestDist);
		}
	}
}
