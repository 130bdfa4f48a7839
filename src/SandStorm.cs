/*
 * Runs a timed sandstorm that follows the current player. While it is active, it spawns a dust
 * chunk to the player's left every 0.1 seconds and pushes race-track objects within 12 units to
 * the right. Start stores the instance in staticThis and hides it. TurnOn shows it for 15 seconds.
 * TurnOff, also called once the time runs out, hides it, so Unity stops calling Update until the
 * next TurnOn.
 */
using UnityEngine;

public class SandStorm : MonoBehaviour
{
    private float lifetime;
    public static SandStorm staticThis;
    private float stormLifetimeMax = 15f;
    private float dustSpawnTime = 0.5f;
    private static float dustSpawnTimeMax = 0.1f;

    void Start()
    {
        staticThis = this;
        gameObject.SetActive(false);
    }

    public void TurnOn()
    {
        gameObject.SetActive(true);
        lifetime = stormLifetimeMax;
        // Zero makes the first Update after TurnOn spawn at once instead of waiting a full
        // interval.
        dustSpawnTime = 0f;
    }

    public void TurnOff()
    {
        if (gameObject.activeSelf)
        {
            lifetime = 0f;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        lifetime -= Time.deltaTime;
        if (lifetime > 0f)
        {
            dustSpawnTime -= Time.deltaTime;
            if (dustSpawnTime <= 0f)
            {
                dustSpawnTime = dustSpawnTimeMax;
                transform.position = GameController.staticGC.GetCurrentPlayer().transform.position;

                Vector3 tempDustDir = new Vector3(1f, 0f, 0f);
                Vector3 tempSpawnPos = new Vector3(Random.Range(-8f, -4f), Random.Range(-3f, 10f), 0f) + transform.position;
                FxSpawnHelp.staticThis.startDir = tempDustDir;
                FxContainer.staticThis.sandDustChunkList.Spawn(tempSpawnPos);

                float tempPushRadius = 12f;
                Vector2 tempPushForce = new Vector2(50f, 0f);
                ObjSpawner.pushType = ObjSpawner.PUSH_TYPE.RADIUS;
                GameController.staticGC.RaceTrackCurrent().PushObjs(transform.position, tempPushRadius, tempPushForce);
            }
        }
        else
        {
            TurnOff();
        }
    }
}
