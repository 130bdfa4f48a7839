/*
 * Race track that switches party mode on for each SpawnObjBase child of partyObjectCollection
 * after race preparation and again before base cleanup. On snow tracks, each frame's update also
 * spawns small snowflake effects around the main camera on a timer.
 */
using UnityEngine;

public class RaceTrackParty : RaceTrack
{
	public GameObject partyObjectCollection;
	
	private float fxTimer = 0;
	private float fxTimeMax = 0.5f;

	public override void CleanUp ()
	{
		if (partyObjectCollection != null)
		{
			foreach(Transform t in partyObjectCollection.transform)
			{
				SpawnObjBase so = t.GetComponent<SpawnObjBase>();
				if (so != null)
				{
					so.TurnOnParty();
				}
			}
		}
		
		base.CleanUp ();
	}

	public override void PrepareRace ()
	{
		base.PrepareRace ();

		if (partyObjectCollection != null)
		{
			foreach(Transform t in partyObjectCollection.transform)
			{
				SpawnObjBase so = t.GetComponent<SpawnObjBase>();
				if (so != null)
				{
					so.TurnOnParty();
				}
			}
		}
	}

	void UpdateEnvFx()
	{
		fxTimer += Time.deltaTime;
		// With fxTimeMax 0.5, effects fire about twice a second, and the timer resets to zero
		// rather than carrying the overshoot.
		if (fxTimer > fxTimeMax)
		{
			fxTimer = 0;
			switch (envType)
			{
				case RaceTrack.ENV_TYPE.SNOW:
					// Two flakes per tick, each drifting slightly right while falling.
					for (int i = 0; i < 2; ++i)
					{
						Vector3 dirToUse = new Vector3(Random.Range(0.05f, 0.2f), -1, 0);
						Vector3 camPos = Camera.main.transform.position;
						camPos.z = -3;
						// Offsets from the camera span x -6 to 5 and y -3 to 10, at fixed depth
						// -3.
						Vector3 locToUse = new Vector3(Random.Range(-6f, 5f), Random.Range(-3f, 10f), 0) + camPos;
						FxSpawnHelp.staticThis.startDir = dirToUse;
						FxSpawnObj fo = FxContainer.staticThis.snowflakeSmallChunkList.Spawn(locToUse);

						// Spawn can return null, and scaling is then skipped.
						if (fo != null)
						{
							float scaleToUse = Random.Range(0.5f, 1.5f);	
							fo.transform.localScale = new Vector3(scaleToUse, scaleToUse, 1);
						}
					}
					break;
			}
		}
	}

	public override void Update ()
	{
		base.Update ();
		
		// fx

		UpdateEnvFx();
	}
}
