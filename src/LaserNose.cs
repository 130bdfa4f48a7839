/*
 * Drives a temporary laser beam mounted on a horse's head during a race. StartGameplay starts the
 * looping sound and loads the beam's lifetime. On each frame of a running race, Update pins the
 * beam in front of the head, pulses the beam sprites and periodically asks the current track to
 * explode objects at the beam position. It destroys the beam when its time runs out or the horse
 * is gone. The sound pitch follows how far the beam moved in x since the last frame.
 */
using UnityEngine;


public class LaserNose : MonoBehaviour
{
    public HorsePlayer ownerHorse;

    float startDist = .8f;
    float fxTime = 0;

    public GameObject laserLineObj;
    public GameObject beamObj1;
    public GameObject beamObj2;
    public GameObject glowObj1;

    float shootTime = 15;

    Vector3 oldPos;

    static float powerSubTimeMax = 0.15f;
    float powerSubTimer = 0;

    AudioSource audioPlayerLoop;
	
	void Start () {
        if (audioPlayerLoop == null)
        {
            audioPlayerLoop = GetComponent<AudioSource>();
        }
	}

    /// <summary>
    /// This can run before Start on a newly created object, so it fetches the AudioSource itself.
    /// </summary>
    public void StartGameplay()
    {
        if (audioPlayerLoop == null)
        {
            audioPlayerLoop = GetComponent<AudioSource>();
        }
        audioPlayerLoop.Play();

        oldPos = transform.position;  
        shootTime = HorsePlayer.laserPowerTime;
    }


    public void StopGameplay()
    {
        audioPlayerLoop.Stop();
    }

    /// <summary>
    /// Pitch is the per-frame x movement times 3, with movement floored at 0.05: moving 0.1 units
    /// gives pitch 0.3, and standing still gives 0.15.
    /// </summary>
    void UpdateLaserPitch()
    {
        float vel = Mathf.Abs(oldPos.x - transform.position.x);
        float minVel = 0.05f;
        if (vel < minVel) vel = minVel;
        float multFactor = 3;
        audioPlayerLoop.pitch = vel * multFactor;
    }

	void Update()
    {
        if (GameController.staticGC.GamePaused() && ownerHorse != null && ownerHorse.gameObject.activeSelf && audioPlayerLoop.isPlaying)
        {
            audioPlayerLoop.Pause(); 
        }

        if (GameController.staticGC.RaceRunning())
        {
            if (ownerHorse != null && ownerHorse.gameObject.activeSelf)
            {
                if (!audioPlayerLoop.isPlaying)
                {
                    audioPlayerLoop.UnPause();
                }
                // The startDist offset is rotated by the head's z angle, so with the head at 90
                // degrees the beam sits 0.8 units above the head; the extra -1.1 shifts it toward
                // negative z.
                Vector3 refPos = new Vector3(startDist, 0, 0);

                float zOffset = ownerHorse.headObj.transform.eulerAngles.z;
                transform.position = Quaternion.Euler(0, 0, zOffset) * refPos + ownerHorse.headObj.transform.position + new Vector3(0, 0, -1.1f);
                transform.localEulerAngles = new Vector3(0, 0, zOffset);
                UpdateLaserPitch();
                fxTime += Time.deltaTime;

                // Counts down by the horse's scaled delta time, so duration follows the horse's
                // speed scaling.
                shootTime -= ownerHorse.GetScaledDeltaTime();

                // offScale swings between -1 and 1, so beamObj1's y scale pulses between 1.6 and
                // 2.4.
                float offScale = Mathf.Sin(20 * fxTime);
                float fxScale = 2 + 0.4f * offScale;
                beamObj1.transform.localScale = new Vector3(3, fxScale, 1);


                fxScale = 0.5f + 0.3f * offScale;
                beamObj2.transform.localScale = new Vector3(0.96f, fxScale, 1);
                laserLineObj.transform.eulerAngles = new Vector3(0, 0, -90);

                fxScale = 3 + 1.0f * offScale;
                laserLineObj.transform.localScale = new Vector3(2, fxScale, 1);


                fxScale = 2 + 0.5f * offScale;
                glowObj1.transform.localScale = new Vector3(fxScale, fxScale, 1);

                // Explosions are requested every 0.15 s rather than every frame, and the sounds
                // play only when the track reports that something exploded.
                powerSubTimer -= Time.deltaTime;
                if (powerSubTimer <= 0)
                {
                    powerSubTimer = powerSubTimeMax;
                    if (GameController.staticGC.RaceTrackCurrent().ExplodeObjs(transform.position, 3))
                    {
                        GameController.staticGC.PlayRandomAudioClip(GameController.staticGC.audioBarrelBreak, 0.8f);
                        GameController.staticGC.PlayAudioClip(GameController.staticGC.audioPowExplosion, 0.6f);
                    }
                }

                if (shootTime < 0)
                {
                    // The horse's reference is cleared only if it still points at this beam, so a
                    // newer beam assigned to the horse keeps its link.
                    if (ownerHorse.laserNoseObj == this)
                    {
                        ownerHorse.laserNoseObj = null;
                    }
					StopGameplay();
					gameObject.SetActive(false);
					Destroy(gameObject);
                }
                oldPos = transform.position;
            }
            else
            {
				StopGameplay();
				gameObject.SetActive(false);
				Destroy(gameObject);
            }
        }
       
    }
}
