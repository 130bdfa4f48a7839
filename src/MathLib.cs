/*
 * Empty component whose methods do nothing.
 */
using UnityEngine;

public class MathLib : MonoBehaviour
{
    public MathLib()
    { }
    void Start()
    {

    }

    void Update()
    {
    }
}
