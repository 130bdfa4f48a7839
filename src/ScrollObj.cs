using UnityEngine;

public class ScrollObj : MonoBehaviour
{
    public bool doParallax = true;
    public float parallaxMod = 0.25f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves only on y, opposite to the camera's last move, scaled by parallaxMod; 0.25 offsets
        // by a quarter of the camera step.
        if (doParallax) // parallax
        {
            Vector3 tempCameraMove = GameController.staticGC.camera2D.LastMove();
            transform.position = new Vector3(transform.position.x, transform.position.y - (parallaxMod * tempCameraMove.y), transform.position.z);
        }
    }
}
