/*
 * Keeps a fixed pool of spawned objects that are recycled instead of destroyed. CleanUp fills
 * empty slots with prefab copies and parks them off screen in the off state; MakeObjWrapper then
 * gets a free slot from RemoveOldObjs, offsets the position and has MakeObj turn that slot on. The
 * other public methods apply explode, freeze and push effects to pooled objects by distance in the
 * XY plane, ignoring depth.
 */
using UnityEngine;

public class ObjSpawner : MonoBehaviour
{
    public enum PUSH_TYPE
    {
        RADIUS,
        LINE_X_POS,
        LINE_X_NEG,
        LINE_Y_POS,
        LINE_Y_NEG,
        
        MAX
    }

    public static PUSH_TYPE pushType = PUSH_TYPE.RADIUS;

    public int patternIndex = 0;
	public SpawnObjBase objCopy;

	public SpawnObjBase [] objCopyList;
	/// <summary>
	/// Pool of 30 slots; RemoveOldObjs and MakeObj read entries without null checks, so CleanUp
	/// must fill them first.
	/// </summary>
	public SpawnObjBase [] objsWorking = new SpawnObjBase[30];

	// Use this for initialization
	void Start ()
	{
		objCopy.gameObject.SetActive (false);
		if (GameController.DebugLog)
			Debug.Log ("Start "+name);
	}

	public void CleanUp ()
	{
		if (GameController.DebugLog)
			Debug.Log ("CleanUp "+name);
		for (int i = 0; i < objsWorking.Length; i++)
		{

			if (objsWorking [i] == null)
			{
				// Only empty slots get a new instance, so repeat calls reuse existing objects;
				// with objCopyList set each new slot picks a random prefab, otherwise objCopy is
				// copied.
				if (objCopyList != null && objCopyList.Length > 0)
					objsWorking [i] = Instantiate (objCopyList [Random.Range (0, objCopyList.Length)], transform.position, Quaternion.identity);
				else
					objsWorking [i] = Instantiate (objCopy, transform.position, Quaternion.identity);
			}
			objsWorking [i].transform.position = new Vector3 (-20f, -20f, objCopy.transform.position.z);
			objsWorking [i].transform.parent = transform;
			objsWorking [i].TurnOff ();
		}
	}

	/// <summary>
	/// Returns the lowest index that is either already inactive or was just retired, or -1 if every
	/// slot is active and above the cull line; every active object below the line is turned off in
	/// the same pass, not just the first.
	/// </summary>
	public int RemoveOldObjs (float farLeftBuffer)
	{
		int openSlot = -1;

		// With camera y 10 and buffer 8, active objects under y 2 are retired.
		float farLeftY = GameController.staticGC.camera2D.transform.position.y - farLeftBuffer;
		for (int i = 0; i < objsWorking.Length; i++)
		{
			if (openSlot == -1)
			{
				if (!objsWorking [i].activeObj)
					openSlot = i;
			}
			if (objsWorking [i].activeObj)
			{
				if (objsWorking [i].transform.position.y < farLeftY)
				{
					objsWorking [i].TurnOff ();
					if (openSlot == -1)
					{
						openSlot = i;
					}
				}
			}
		}
		return openSlot;
	}

	/// <summary>
	/// Counts only objects whose Explode returned true; inactive objects and those farther than
	/// radius are skipped.
	/// </summary>
	public int ExplodeObjs (Vector3 nearPos, float radius)
	{
		Vector3 pushPos = nearPos;
		pushPos.z = 0f;
		int numObjsExploded = 0;
		for (int i = 0; i < objsWorking.Length; i++)
		{
			if (objsWorking [i] != null)
			{
				if (objsWorking [i].gameObject.activeSelf)
				{
					Vector3 tVec = objsWorking [i].transform.position;
					tVec.z = 0f;

					float distanceFromSource = Vector3.Distance (tVec, pushPos);
					if (distanceFromSource <= radius)
					{
						bool exploded = objsWorking [i].Explode ();
						if (exploded)
							numObjsExploded++;
					}
				}
			}
		}
		return numObjsExploded;
	}

	/// <summary>
	/// Does not check active state, so any filled slot within radius is frozen.
	/// </summary>
	public void SetIcedObjsAll (Vector3 nearPos, float radius)
	{
		Vector3 tPos = nearPos;
		tPos.z = 0f;
		for (int i = 0; i < objsWorking.Length; i++)
		{
			if (objsWorking [i] != null)
			{
				Vector3 tVec = objsWorking [i].transform.position;
				tVec.z = 0f;

				float distanceFromSource = Vector3.Distance (tVec, tPos);
				if (distanceFromSource <= radius)
				{
					objsWorking [i].SetIceFrozen ();
				}
			}
		}
	}

	/// <summary>
	/// Radius mode pushes only active objects within radius; the line modes ignore radius and push
	/// every active object, the sign set by which side of nearPos it lies on. pushType is static,
	/// so all spawners share it.
	/// </summary>
	public void PushObjs (Vector3 nearPos, float radius, Vector2 newForce)
	{
		Vector3 pushPos = nearPos;
		pushPos.z = 0f;
		for (int i = 0; i < objsWorking.Length; i++)
		{
			if (objsWorking [i] != null)
			{
				if (objsWorking [i].gameObject.activeSelf)
				{
					Vector3 tVec = objsWorking [i].transform.position;
					tVec.z = 0f;

					if (pushType == PUSH_TYPE.RADIUS)
					{
						float distanceFromSource = Vector3.Distance (tVec, pushPos);
						if (distanceFromSource <= radius)
						{
							objsWorking [i].AddForce (newForce);
						}
					}
					else if (pushType == PUSH_TYPE.LINE_X_POS)
					{
						// With nearPos x 3, an object at x 5 gets +newForce and one at x 1 gets
						// -newForce; an object exactly on the line counts as the positive side.
						if (tVec.x >= pushPos.x)
							objsWorking [i].AddForce (newForce);
						else
							objsWorking [i].AddForce (-newForce);
					}
					else if (pushType == PUSH_TYPE.LINE_X_NEG)
					{
						if (tVec.x <= pushPos.x)
							objsWorking [i].AddForce (newForce);
						else
							objsWorking [i].AddForce (-newForce);
					}
					else if (pushType == PUSH_TYPE.LINE_Y_POS)
					{
						if (tVec.y >= pushPos.y)
							objsWorking [i].AddForce (newForce);
						else
							objsWorking [i].AddForce (-newForce);
					}
					else if (pushType == PUSH_TYPE.LINE_Y_NEG)
					{
						if (tVec.y <= pushPos.y)
							objsWorking [i].AddForce (newForce);
						else
							objsWorking [i].AddForce (-newForce);
					}
				}
			}
		}
	}


	public SpawnObjBase MakeObj (Vector3 newPos, int emptySlot)
	{
		if (GameController.DebugLog)
			Debug.Log (" Make Obj 1, "+name+" parent "+transform.parent.name+" empty slot "+emptySlot);
		// A -1 slot from RemoveOldObjs fails this check, so nothing spawns and null is returned;
		// the slot keeps its own depth instead of newPos.z.
		if (emptySlot >= 0 && emptySlot < objsWorking.Length)
		{
			newPos.z = objsWorking [emptySlot].transform.position.z;
			objsWorking [emptySlot].TurnOn (newPos);
			return objsWorking [emptySlot];
		}
		else
		{
			if (GameController.DebugLog)
				Debug.Log (" Make Obj, "+name+" parent "+transform.parent.name+" empty slot "+emptySlot);
		}
		return null;
	}

	public virtual SpawnObjBase MakeObjWrapper (Vector3 newPos, float offsetY, float xRange, float farLeftBuffer)
	{
		int emptySlot = RemoveOldObjs (farLeftBuffer);
		float randX = Random.Range (-xRange, xRange);
		newPos.x += randX;
		newPos.y += offsetY;
		return MakeObj (newPos, emptySlot);
	}

	public virtual SpawnObjBase MakeObjWrapper (Vector3 newPos, float farLeftBuffer)
	{
		int emptySlot = RemoveOldObjs(farLeftBuffer);
		return MakeObj(newPos, emptySlot);
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
