/*
 * A spawnable glue pickup that shares one static spawn counter across instances to show a glue
 * bottle on spawns, and on explosion scatters effects and a ring of roses before switching itself
 * off.
 */
using UnityEngine;

public class GlueObj : SpawnObjBase
{
	public GameObject glueBottle;

	private static int glueCountMax = 10;
	/// <summary>
	/// Starts at the maximum, so the first TurnOn after load or CleanUp wraps to 0 and shows the
	/// bottle.
	/// </summary>
	public static int glueCount = glueCountMax;
	private static float glueBottleX = 5;

	public static void CleanUp()
	{
		glueCount = glueCountMax;
	}

   public override void TurnOn(Vector3 startPos)
    {
        base.TurnOn(startPos);

		glueCount ++;
		// From 0, nine more calls reach 9 and the tenth reaches 10, so the bottle appears on the
		// first call and on every tenth after it.
		if(glueCount >= glueCountMax)
		{
			glueCount = 0;
			// The bottle goes to a fixed x, two units below this object, and keeps its own depth.
			glueBottle.transform.position = new Vector3(glueBottleX, transform.position.y - 2.0f, glueBottle.transform.position.z);
			glueBottle.gameObject.SetActive(true);
		}
    }

	public override bool Explode()
	{
		float explodeDist = 1.0f;
		Vector3 curPos;
		for(int i=0; i<4; ++i)
		{
			curPos = new Vector3(Random.Range(-explodeDist, explodeDist), Random.Range(-explodeDist, explodeDist), 0);
			FxSpawnHelp.staticThis.startDir = curPos;
			curPos += this.transform.position;
			FxContainer.staticThis.explosionList.Spawn(curPos);
		}

		int flowerCount = 4;
		float rotAngle = 0;
		// Four roses 90 degrees apart at radius 0.65 sit at offsets (0.65,0), (0,0.65), (-0.65,0)
		// and (0,-0.65).
		float rotAngleStep = 360.0f / flowerCount;
		Vector3 tempPos;
		for(int i=0; i<flowerCount; ++i)
		{
			tempPos = new Vector3(0.65f, 0, 0);
			tempPos = Quaternion.Euler(0, 0, rotAngle) * tempPos;
			tempPos = this.transform.position + tempPos;
			GameController.staticGC.RaceTrackCurrent().SpawnSingleRose(tempPos);
			rotAngle += rotAngleStep;
		}
		
		this.TurnOff();
		return true;
	}
}
