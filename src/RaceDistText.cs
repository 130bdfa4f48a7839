/*
 * Draws a distance value on two TextMesh objects, one for the whole units and one for the
 * two-digit hundredths, or "--" in both when no distance is shown. The TextMesh components are
 * fetched in Awake, so neither draw method works before Awake has run.
 */
using UnityEngine;

public class RaceDistText : MonoBehaviour
{
    //texts
    public GameObject textDist;
    TextMesh textMeshDist;

    public GameObject textMiddle2;

    public GameObject textDistH;
    TextMesh textMeshDistH;

    bool paused;

    // Use this for initialization
    void Awake()
    {
        textMeshDist = textDist.GetComponent<TextMesh>();
        
        textMeshDistH = textDistH.GetComponent<TextMesh>();
    }

    public void PrepNoDistForDraw()
    {
        textMeshDist.text = "--";
        
        textMeshDistH.text = "--";
    }

    public void PrepDistForDraw(float drawCountFloat)
    {        
        // Casting to int truncates, so for 4.0625 the whole part is 4, and 100 * 0.0625 = 6.25
        // truncates to 6.
        int drawCount1 = (int)drawCountFloat;
        float drawCountFloat2 = drawCount1;

        int drawCount2 = (int)(100 * (drawCountFloat - drawCountFloat2));

        textMeshDist.text = "" + drawCount1;

        // Single-digit hundredths get a leading zero, so 6 shows as "06" and 4.0625 reads as 4 and
        // 06.
        if (drawCount2 < 10)
        {
            textMeshDistH.text = "0" + drawCount2;
        }
        else
        {
            textMeshDistH.text = "" + drawCount2;
        }
    }

    public void Pause()
    {
        paused = true;
    }
    public void Unpause()
    {
        paused = false;
    }

    // Update is called once per frame
    public void Update()
    {
    }
}
