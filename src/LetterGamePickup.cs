/*
 * Power item that carries a text mesh for a letter.
 */
using UnityEngine;

public class LetterGamePickup : PowerItemBase
{
    public TextMesh letterTextMesh;
}
