/*
 * Shows a time as three two-digit TextMesh fields for minutes, seconds and hundredths, or as
 * dashes when there is no time. Awake caches the TextMesh components, so PrepTimeForDraw and
 * PrepNoTimeForDraw must run after it.
 */
using UnityEngine;

public class SecondsTimeText : MonoBehaviour
{
    public GameObject textMinutes;
    private TextMesh textMeshMinutes;
    public GameObject textMiddle;
    public GameObject textSeconds;
    private TextMesh textMeshSeconds;
    public GameObject textMiddle2;
    public GameObject textSecondsH;
    private TextMesh textMeshSecondsH;

    private bool paused;

    void Awake()
    {
        textMeshMinutes = textMinutes.GetComponent<TextMesh>();
        textMeshSeconds = textSeconds.GetComponent<TextMesh>();
        textMeshSecondsH = textSecondsH.GetComponent<TextMesh>();
    }

    public void PrepNoTimeForDraw()
    {
        textMeshMinutes.text = "--";
        textMeshSeconds.text = "--";
        textMeshSecondsH.text = "--";
    }

    public void PrepTimeForDraw(float drawTime)
    {
        int tempSecondsH = 0;
        int tempSeconds = 0;
        int tempMinutes = 0;

        // Works in hundredths. For example, 75.25 s becomes 7525, which the loops reduce to 1
        // minute, 15 seconds and 25 hundredths, drawn 01:15:25.
        float tempSecTimer = drawTime * 100;

        // An exact boundary rolls over: 60.00 s shows as 01:00:00.
        while (tempSecTimer >= 60 * 100)
        {
            tempSecTimer -= 60 * 100;
            tempMinutes += 1;
        }
        while (tempSecTimer >= 100)
        {
            tempSecTimer -= 100;
            tempSeconds += 1;
        }

        // The cast truncates, dropping any fraction of a hundredth. A value below zero skips both
        // loops.
        tempSecondsH = (int)Mathf.Abs(tempSecTimer);
        // Values under 10 get a leading zero so each field keeps two characters; minutes of 100 or
        // more print with more digits.
        if (tempMinutes < 10)
        {
            textMeshMinutes.text = "0" + tempMinutes;
        }
        else
        {
            textMeshMinutes.text = "" + tempMinutes;
        }
        if (tempSeconds < 10)
        {
            textMeshSeconds.text = "0" + tempSeconds;
        }
        else
        {
            textMeshSeconds.text = "" + tempSeconds;
        }

        if (tempSecondsH < 10)
        {
            textMeshSecondsH.text = "0" + tempSecondsH;
        }
        else
        {
            textMeshSecondsH.text = "" + tempSecondsH;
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

    public void Update()
    {
    }


}
