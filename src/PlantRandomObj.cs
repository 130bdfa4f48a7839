using UnityEngine;

/// <summary>
/// Randomizes the rotation of each child, may delete the whole object, and may randomize sprite
/// alpha, all once at Start.
/// </summary>
public class PlantRandomObj : MonoBehaviour {

    public float            angleRangeMin;                      // These define the range of angles the object sprays from
    public float            angleRangeMax = 360;
    public float            alphaRangeMin     = 1;             // For sprites randomizes color between these extremes
    public float            alphaRangeMax     = 1;
    /// <summary>
    /// Compared against Random.Range(0,100), which returns 0 to 99, so 0 never deletes and 100
    /// always deletes.
    /// </summary>
    public int              percentChanceDelete;                // chance to delete from 0-100 (useful for adding more plants)

	void Start () {
        foreach (Transform child in transform) {
            child.transform.eulerAngles = new Vector3(0,0,Random.Range(angleRangeMin,angleRangeMax));
        }

        // Destroy is deferred to the end of the frame, so a deleted object returns before the
        // alpha step.
        if (Random.Range(0,100) < percentChanceDelete) {
            Destroy(this.gameObject);
            return;
        }

        // Alpha is only randomized when the minimum is below 1; with the default 1..1 the material
        // is left untouched.
        if (GetComponent<Renderer>()!=null && GetComponent<Renderer>().material!=null &&alphaRangeMin<1) {
            GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r,GetComponent<Renderer>().material.color.g,GetComponent<Renderer>().material.color.b,Random.Range(alphaRangeMin,alphaRangeMax));
        }
    }
	
	void Update () {
		
	}
}
