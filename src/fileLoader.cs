/*
 * Starts a WWW request for a path inside a coroutine, keeping it in one static field that each
 * load replaces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class fileLoader : MonoBehaviour
{
    public static fileLoader staticThis;
    public static WWW www;

    void Start()
    {
        staticThis = this;
    }

    public IEnumerator LoadFile(string fileName)
    {
        www = new WWW(fileName);
        yield return www;
    }
}
