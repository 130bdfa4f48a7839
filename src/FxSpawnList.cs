/*
 * Fixed-size pool of effect objects of one type. On Start, if the first slot is empty, CleanUp
 * clones fxTypeObj into every empty slot under this object and turns them all off. Spawn activates
 * the first inactive entry at an on-screen position and returns it. It returns null when the
 * position is off screen or every entry is busy.
 */
using UnityEngine;

public class FxSpawnList : MonoBehaviour {

	public FxSpawnObj fxTypeObj;
	
	public FxSpawnObj[] objsWorking = new FxSpawnObj[15];
	
	// Use this for initialization
	void Start () {
		if(objsWorking[0] == null)
		{
			CleanUp(transform.gameObject);
		}
	}
	
	
	public FxSpawnObj Spawn(Vector3 newPos)
	{
		if(Camera2D.staticCamera.OnScreen(newPos))
		{
			for(int i = 0; i < objsWorking.Length; ++i)
			{
				if(!objsWorking[i].ActiveObj())
				{
					
					objsWorking[i].TurnOn(newPos);
					return objsWorking[i];
				}
			}
		}
		
		return null;
	}
	
	public FxSpawnObj Spawn(Vector3 newPos, float startingAngle)
	{
		if(Camera2D.staticCamera.OnScreen(newPos))
		{
			for(int i = 0; i < objsWorking.Length; ++i)
			{
				if(!objsWorking[i].ActiveObj())
				{
					
					objsWorking[i].TurnOn(newPos);
					// Replaces the random angle that TurnOn picked.
					objsWorking[i].transform.eulerAngles = new Vector3(0,0,startingAngle);
					return objsWorking[i];
				}
			}
		}
		
		return null;
	}
	
	public void CleanUp(GameObject ownerObj)
	{
		
		//set the array of objs
		for(int i = 0; i < objsWorking.Length; ++i)
		{
			// With a null owner no clones are made, so empty slots stay null.
			if(objsWorking[i] == null && ownerObj != null)
			{
				// Clones are staggered 0.05 in x and 0.001 in z per index.
				Vector3 poss = new Vector3(ownerObj.transform.position.x + i * 0.05f, ownerObj.transform.position.y, ownerObj.transform.position.z - i * 0.001f);
				objsWorking[i] = Instantiate(fxTypeObj, poss, Quaternion.identity);
			}
			
			if(ownerObj != null)
			{
				objsWorking[i].transform.parent = ownerObj.transform;
			}
			objsWorking[i].TurnOff();
		}
		
	}
	
}
