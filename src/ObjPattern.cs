/*
 * Component that only holds a fullScreen flag; its methods are empty.
 */
using UnityEngine;

public class ObjPattern : MonoBehaviour
{
    public bool fullScreen;

    void Start()
    {

    }

    void Update()
    {

    }
}
