/*
 * Once at Start, shows only the plant variant matching RaceTrackSingle.sectionDistMiniIndex.
 */
using UnityEngine;

public class TobaccoPlantPicker : MonoBehaviour {

	public GameObject[] plantList = new GameObject[4];

	public TobaccoPlantPicker () {
	}

	private void Start(){
		for(int i = 0; i < plantList.Length; i++){
			if( plantList[i] != null ){
				plantList[i].gameObject.SetActive( RaceTrackSingle.sectionDistMiniIndex == i );
			}
		}
	}
}
