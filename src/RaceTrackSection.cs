/*
 * Returns make spots in turn from the holder's children, using a static cursor on RaceTrackSingle
 * that is shared by every section.
 */
using UnityEngine;

public class RaceTrackSection : MonoBehaviour {

	public GameObject makeSpotsHolder;
	public RaceTrack.ENV_TYPE envType;

	// Use this for initialization
	void Start () {
	}

	public GameObject GetNextMakeSpot()
	{
		int indexToUse = 0;
		GameObject objToUse = null;

		foreach(Transform makeSpotTransform in makeSpotsHolder.transform)
		{
			if (RaceTrackSingle.makeSpotIndex == indexToUse)
			{
				objToUse = makeSpotTransform.gameObject;
				break;
			}

			indexToUse++;
		}

		// The cursor advances even when no child matched and null is returned. With makeSpotMax 3,
		// it runs 0, 1, 2, 0.
		RaceTrackSingle.makeSpotIndex++;
		
		if (RaceTrackSingle.makeSpotIndex >= RaceTrackSingle.makeSpotMax)
		{
			RaceTrackSingle.makeSpotIndex = 0;
		}

		return objToUse;
	}

	// Update is called once per frame
	void Update () {
	}
}
