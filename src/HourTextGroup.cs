/*
 * Shows a duration in seconds as separate hours, minutes and seconds text meshes, or dashes when
 * there is no time. Awake caches the three TextMesh components, so neither Prep method can be
 * called before Awake has run.
 */
using UnityEngine;

public class HourTextGroup : MonoBehaviour
{
    public GameObject textHours;
    TextMesh textMeshHours;
    public GameObject textMiddle2;

    public GameObject textMinutes;
    TextMesh textMeshMinutes;
    public GameObject textMiddle;

    public GameObject textSeconds;
    TextMesh textMeshSeconds;
    bool paused;

    void Awake()
    {
        textMeshMinutes = textMinutes.GetComponent<TextMesh>();
        textMeshSeconds = textSeconds.GetComponent<TextMesh>();
        textMeshHours = textHours.GetComponent<TextMesh>();
    }

    public void PrepNoTimeForDraw()
    {
        textMeshMinutes.text = "--";
        textMeshSeconds.text = "--";
        textMeshHours.text = "--";

    }

    /// <summary>
    /// The long is converted to a float and treated as seconds like any other drawTime.
    /// </summary>
    public void UpdateTimeDifference(long timeDiff)
    {
        PrepTimeForDraw(timeDiff);
    }

    /// <summary>
    /// Works in hundredths of a second. For example, 125.5 becomes 12550: the minute loop leaves
    /// 550 with minutes 2, then the second loop leaves 50 with seconds 5, giving "0", "02" and
    /// "05". Each loop stops after 10000 steps.
    /// </summary>
    public void PrepTimeForDraw(float drawTime)
    {
        int centiSeconds = 0;
        int seconds = 0;
        int minutes = 0;
        int hours = 0;
        float drawTimeTemp = drawTime * 100;

        int count = 0;
        // Exactly 60.00 s becomes one minute.
        while (drawTimeTemp >= 60*100 && count<10000)
        {
            drawTimeTemp -= 60*100;
            minutes++;
            count++;
        }

        count = 0;
        // Hours are not zero-padded, and minutes are reduced modulo 60 after hours are taken from
        // them; 150 minutes gives hours 2 and minutes 30.
        hours = minutes/60;
        textMeshHours.text = "" + hours;
        if (hours > 0)
        {
           minutes %= 60;
        }
 
        count = 0;
        while (drawTimeTemp >= 1*100 && count<10000)
        {
            drawTimeTemp -= 1*100;
            seconds++;
            count++;
        }
        centiSeconds = (int)Mathf.Abs(drawTimeTemp);

        
        if(minutes < 10)
        {
            textMeshMinutes.text = "0" + minutes;
        }
        else
        {
            textMeshMinutes.text = "" + minutes;
        }

        if (seconds < 10)
        {
            textMeshSeconds.text = "0" + seconds;
        }
        else
        {
            textMeshSeconds.text = "" + seconds;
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
}
