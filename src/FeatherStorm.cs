/*
 * Runs a timed feather storm around the current player: TurnOn makes it live for 15 seconds, and
 * every 0.1 seconds Update spawns two white feathers and pushes the track's objects along x, then
 * TurnOff hides it when time runs out. The single instance is published through staticThis.
 */
using UnityEngine;

public class FeatherStorm : MonoBehaviour {

    float stormLifetimeMax = 15f;
    static float dustSpawnTimeMax = 0.1f;
    float dustSpawnTime = 0.5f;
    float lifetime;

    public static FeatherStorm staticThis;

    // Use this for initialization
    void Start()
    {
        // Start registers and hides the object; Start does not run again on later activation, so
        // TurnOn only resets the timers.
        staticThis = this;
        gameObject.SetActive(false);
    }

    public void TurnOn()
    {
        gameObject.SetActive(true);
        lifetime = stormLifetimeMax;
        // Zero makes the first spawn happen on the next frame.
        dustSpawnTime = 0f;
    }

    public void TurnOff()
    {
        lifetime = 0f;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        lifetime -= Time.deltaTime;
        if (lifetime > 0f)
        {
            dustSpawnTime -= Time.deltaTime;
            if (dustSpawnTime <= 0f)
            {
                dustSpawnTime = dustSpawnTimeMax;

                //  spawn feathers for visual.
                FxSpawnHelp.staticThis.Clear();

                transform.position = GameController.staticGC.GetCurrentPlayer().transform.position;

                //  Left feather.
                float widthMag = 0.2f;

                Vector3 startDir = new Vector3(-widthMag, 1f, 0f);
                Vector3 newPos = new Vector3(UnityEngine.Random.Range(-2f, 1f), UnityEngine.Random.Range(-2f, 2f), 0f) + transform.position;
                FxSpawnHelp.staticThis.startDir = startDir;
                FxContainer.staticThis.featherWhiteList.Spawn(newPos);

                //  Right feather.
                startDir = new Vector3(widthMag, 1f, 0f);
                newPos = new Vector3(UnityEngine.Random.Range(-1f, 2f), UnityEngine.Random.Range(-2f, 2f), 0f) + transform.position;
                FxSpawnHelp.staticThis.startDir = startDir;
                FxContainer.staticThis.featherWhiteList.Spawn(newPos);

                //  Push all objs on screen.
                float pushMag = 50f;
                // A push of 50 along x with a small random upward part, applied with the
                // LINE_X_POS push type from x = -4.
                Vector2 pushForce = new Vector2(pushMag, UnityEngine.Random.Range(0f, 2f));
                ObjSpawner.pushType = ObjSpawner.PUSH_TYPE.LINE_X_POS;
                GameController.staticGC.RaceTrackCurrent().PushObjs(new Vector3(-4f, 0f, 0f), 0f, pushForce);
            }
        }
        else
        {
            TurnOff();
        }
    }
}
