using UnityEngine;
/// <summary>
/// Picks a random pattern set for a difficulty rank and places its objects at the track's next
/// spawn point, one pattern per call.
/// </summary>
public class BarrelPatternController : MonoBehaviour {

	public ObjSpawner objSpawner;
	public static BarrelPatternController thisObj;
	
	/// <summary>
	/// Each rank group holds sub-groups, and each sub-group's children are the patterns that run in
	/// sequence.
	/// </summary>
	public GameObject[] patternHighGroups = new GameObject[5]; //low to high
	/// <summary>
	/// A sub-group with more than 20 patterns would go past the end of this array.
	/// </summary>
	GameObject[] objPatterns = new GameObject[20];


	static RaycastHit2D[] rayhits = new RaycastHit2D[5];
	public static int lastMadeCount = 0;

	void Start() 
	{
		thisObj = this;
	}

	//	SETUP NEXT GROUP --------------------
	public void SetupPatternHolder(int rankIndex)
	{

		// just in case
		if(rankIndex>= patternHighGroups.Length)
		{
			// Ranks above the highest group fall back to the hardest group.
			rankIndex = patternHighGroups.Length-1;
		}

		if(rankIndex < patternHighGroups.Length && patternHighGroups[rankIndex] != null)
		{

			objSpawner.patternIndex = 0;
			for(int i =0; i< objPatterns.Length; i++)
				objPatterns[i] = null;

			// setup next group of patterns
			GameObject patternGroup = patternHighGroups[rankIndex];
			GameObject newSubGroup = null;

			// get random subgroup
			int count=0;
			foreach (Transform obj in patternGroup.transform) 
			{
				count++;
			}
			// The integer Range excludes its upper bound, so randIndex always names one of the
			// children; a group with no children leaves newSubGroup null.
			int randIndex = UnityEngine.Random.Range(0,count);

			// find group with random index
			int indexPoke=0;
			foreach (Transform obj in patternGroup.transform) 
			{
				if(indexPoke == randIndex)
				{
					newSubGroup = obj.gameObject;
				}
				indexPoke++;
			}


			indexPoke = 0;
			// save sub group items to obj pattern list
			foreach (Transform obj in newSubGroup.transform) 
			{
				objPatterns[indexPoke] = obj.gameObject;
				indexPoke++;
			}

			// now find a start index
			objSpawner.patternIndex = UnityEngine.Random.Range(0,indexPoke);

		}
	}

	//	CLEAN UP BARRELS --------------------
	public void CleanUp()
	{
		SetupPatternHolder(0);
		objSpawner.CleanUp();
	}

	//	SPAWN PATTERN --------------------
	public SpawnObjBase MakeObjsFromGroup(RaceTrackSection trackParent, float farLeftBuffer)
	{
		lastMadeCount = 0;
		SpawnObjBase objMade = null;
		
		// pull out new object pattern
		GameObject patternGroup = objPatterns[objSpawner.patternIndex];
		ObjPattern basePattern = patternGroup.GetComponent<ObjPattern>();
		GameObject spawnPoint = trackParent.GetNextMakeSpot();
		int poke =0;

		// setup new barrels from patternGroup
		foreach (Transform obj in patternGroup.transform) 
		{

			// A free slot is requested for each child; -1 means no slot, and that child is
			// skipped.
			int useIndex = objSpawner.RemoveOldObjs(farLeftBuffer);
			poke++;
			if(useIndex !=-1)
			{

				Vector3 endPos = obj.gameObject.transform.position;

				// Full-screen patterns keep their authored x and shift only in y and z; other
				// patterns shift by the whole spawn point.
				if(basePattern != null && basePattern.fullScreen == true)
				{
					endPos.y = endPos.y + spawnPoint.gameObject.transform.position.y;	// y starting point doesn't change
					endPos.z = endPos.z + spawnPoint.gameObject.transform.position.z;	// z starting point doesn't change
				}
				else
				{
					// make actually spawn
					endPos = endPos + new Vector3(spawnPoint.gameObject.transform.position.x,spawnPoint.gameObject.transform.position.y,spawnPoint.gameObject.transform.position.z);
				}
	
				// do a collision check, make sure we didn't place an object close to a position close to the start safearea
				float overlap = 0.2f;
				Vector2 vCol0 = new Vector2(endPos.x + overlap, endPos.y);
				Vector2 vCol1 = new Vector2(endPos.x - overlap, endPos.y);
				// A short horizontal line check around the spot; if anything is hit, including the
				// start safe area, the object is skipped.
				int hitCount = Physics2D.LinecastNonAlloc(vCol0,vCol1,rayhits,-5);

				// if ok - make obj!
				if(hitCount == 0)
				{
					objMade = objSpawner.MakeObj(endPos, useIndex);
					lastMadeCount++;
				}
			}
		}

		// An empty pattern still runs one slot removal, so old objects keep getting removed.
		if(poke == 0)
		{
			objSpawner.RemoveOldObjs(farLeftBuffer);
		}

		// increment sequence for next time
		objSpawner.patternIndex++;
		
		// check if data is no longer there
		if(objSpawner.patternIndex>=objPatterns.Length || objPatterns[objSpawner.patternIndex] ==null)
		{
			objSpawner.patternIndex=0;
		}

		return objMade;
	}
	// UPDATE  --------------------
	void Update() 
	{
		// nothing atm
	}
}
