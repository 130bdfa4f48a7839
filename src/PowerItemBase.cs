/*
 * Floats a power item while a race runs, spinning its light art and destroying it once it has
 * lived 20 seconds, falls more than 10 units below the finish-line creeper, or the track enters
 * boss spawn mode. A player inside its trigger gets UseObject, which subclasses override, and the
 * item is then destroyed.
 */
using UnityEngine;

public class PowerItemBase : MonoBehaviour
{
    static float lifeTimeMax = 20f;
    public GameObject lightArt;
    float liveTime = 0;
    float underFinishY = 10f;

// Update is called once per frame
	public virtual void Update()
    {
        if(GameController.staticGC.RaceRunning())
        {
            // liveTime advances only during a race, so the 20-second limit counts race time only.
            liveTime += Time.deltaTime;
            float bounceMax = 0.4f;
            float wave = bounceMax * Mathf.Sin(2f*liveTime);
            float waveV = 1.5f + bounceMax*0.5f + wave;
            lightArt.transform.eulerAngles = new Vector3(0f,0f,30f*liveTime);
            if (liveTime > lifeTimeMax || 
                (transform.position.y < GameController.staticGC.finishLineCreeper.transform.position.y - underFinishY) ||
                GameController.staticGC.RaceTrackCurrent().SpawnBossMode())
            {
                Destroy(gameObject);
            }
        }
	}
    public virtual void UseObject(HorsePlayer horsePlayer)
    {
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other == null)
            return;

        if (other.gameObject == null)
            return;

        if(GameController.staticGC.RaceRunning() == false)
            return;

        HorsePlayer hp = other.GetComponent<HorsePlayer>();
        if (hp != null)
        {
            // UseObject runs before Destroy so a subclass's effect reaches the player first.
            UseObject(hp);
            Destroy(gameObject);
        }        
    }
   
}
