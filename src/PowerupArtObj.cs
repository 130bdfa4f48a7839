/*
 * Holds a special art object and a name text mesh.
 */
using UnityEngine;

public class PowerupArtObj : MonoBehaviour 
{
    public GameObject specialArt;
    public TextMesh nameText;

}
