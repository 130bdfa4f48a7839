/*
 * On party start, destroys every teapot among its parent's children, then builds one ring per
 * radius entry. Each ring gets a random number of pots, spaced evenly around the spawner and
 * spinning the ring's way. The four arrays are parallel and indexed by ring.
 */
using UnityEngine;

public class TeapotRingSpawner : SpawnObjBase {
	
	public TeapotObj teapotCopy;
	
	public int[] spinDir = new int[4];
	public int[] countMax = new int[4];
	public int[] countMin = new int[4];
	public float[] radius = new float[4];
	
	private void MakeRing(int index){
		// The integer Random.Range excludes countMax, so a minimum of 3 and a maximum of 6 give 3
		// to 5 pots.
		int count = Random.Range(countMin[index], countMax[index]);
		for(int i=0; i<count; i++){
			TeapotObj newPot = Instantiate(teapotCopy, transform.position, Quaternion.identity);
			newPot.gameObject.SetActive(true);
			newPot.transform.parent = transform.parent;
			newPot.placedInLevel = true;
			
			 if(newPot != null){
				newPot.rotationStartPos = transform.position;
				newPot.SetGroupInfo(i, count, radius[index], spinDir[index]);
				
				newPot.origPos = transform.position;
				newPot.TurnOnParty();
			}
		}
	}
	
	public override void TurnOnParty(){
		base.TurnOnParty();
		
		GameObject setParent = transform.parent.gameObject;
		if(setParent != null){
			foreach(Transform child in setParent.transform){
				TeapotObj teacup = child.GetComponent<TeapotObj>();
				if(teacup != null){
					Destroy(teacup.gameObject);
				}
			}
		}
		
		for(int i=0; i<radius.Length; i++){
			MakeRing(i);
		}
	}
}
