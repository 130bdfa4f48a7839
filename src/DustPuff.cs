/*
 * Keeps a shared pool of 20 dust puffs and plays one on request: the puff drifts at the given
 * velocity, spins, grows and fades for 0.8 seconds, then deactivates itself for reuse. The first
 * instance to wake builds the pool from copies of itself and then hides itself.
 */
using UnityEngine;

public class DustPuff : MonoBehaviour {
    private static DustPuff[] objList;

    private float currentStateTimer;
    private float lifeTime;
    private Vector2 vel = new Vector2(0f, 0f);
    private float endScale = 4f;
    private float angleSpeed;
    // Use this for initialization
    void Awake()
    {
        // The array is assigned before cloning, so each clone's own Awake finds it set and builds
        // no pool of its own.
        if (objList == null)
        {
            objList = new DustPuff[20];
            for (int objIter = 0; objIter < objList.Length; objIter++)
            {
                objList[objIter] = GameObject.Instantiate(this, transform.position, Quaternion.identity);
                objList[objIter].transform.parent = transform.parent;
                objList[objIter].gameObject.SetActive(false);
            }

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the first inactive puff; when all 20 are playing, the request is dropped. A puff must
    /// have woken first for the pool to exist.
    /// </summary>
    public static void Launch(Vector3 newPos, Vector2 newVel)
    {
        for (int objIter = 0; objIter < objList.Length; objIter++)
        {
            if (!objList[objIter].gameObject.activeSelf)
            {
                objList[objIter].LaunchInternal(newPos, newVel);
                break;
            }
        }
    }

    public void LaunchInternal(Vector3 newPos, Vector2 newVel)
    {
        gameObject.transform.position = newPos;
        currentStateTimer = 0f;

        float newLifeTime = 0.8f;
        lifeTime = newLifeTime;
        gameObject.SetActive(true);
        vel = newVel;

        transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-60f, 60f));
        angleSpeed = UnityEngine.Random.Range(-120f, 120f);
    }

    // Update is called once per frame
    void Update () {
        currentStateTimer += Time.deltaTime;

        transform.eulerAngles = new Vector3(0f, 0f, transform.eulerAngles.z + (angleSpeed * Time.deltaTime));

        if (currentStateTimer < lifeTime)
        {
            gameObject.transform.position = gameObject.transform.position + new Vector3(vel.x * Time.deltaTime, vel.y * Time.deltaTime, 0f);

            // Scale grows from 0.5 to 6 and alpha fades from 0.5 to 0; at 0.4 seconds the ratio is
            // 0.5, giving scale 3.25 and alpha 0.25.
            float lifeRatio = currentStateTimer / lifeTime;
            float scaleValue = lifeRatio * 5.5f;
            float sizeOffsetFrz = 0.5f;

            gameObject.transform.localScale = new Vector3(scaleValue + sizeOffsetFrz, scaleValue + sizeOffsetFrz, 1f);
            gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f * (1f - lifeRatio));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
