/*
 * Loads the scene named loadSceneName once the accumulated frame time passes delayedTimeMax; the
 * flag stops it loading twice.
 */
using UnityEngine;

public class LoadFrontScene : MonoBehaviour
{
    public string loadSceneName;
    bool loadedScene;

    float delayedTimeMax;
    float delayedTimer = 0f;
	
	void Start () {

	}
	
	void Update ()
    {
        delayedTimer += Time.deltaTime;
        if (delayedTimer > delayedTimeMax && !loadedScene)
        {
            loadedScene = true;
            Application.LoadLevel(loadSceneName);
        }
	}
}
