/*
 * Picks which art child each building shows. A counter shared by all instances gives every ninth
 * building a special art at index 1, then 2 and so on, wrapping back to 1 at the array end or an
 * empty slot. Other buildings use index 0, and any slot from 1 up that was not picked is hidden.
 */
using UnityEngine;

public class MainStBuildingObj : MonoBehaviour
{
    public GameObject[] artObjs = new GameObject[10];

    static int specialCountIndex = 1;
    static int specialCount = 0;
    static int specialCountCheck = 9;

    void Start()
    {
        specialCount++;
        int artIndex = 0;
        if (specialCount >= specialCountCheck)
        {
            specialCount = 0;

            artIndex = specialCountIndex;
            specialCountIndex++;
            if (specialCountIndex >= artObjs.Length || artObjs[specialCountIndex] == null)
            {
                specialCountIndex = 1;
            }
        }
        artObjs[artIndex].gameObject.SetActive(true);
        for (int i = 1; i < artObjs.Length; i++)
        {
            if (artObjs[i] != null && artIndex != i)
            {
                artObjs[i].gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
  
    }
 
}
