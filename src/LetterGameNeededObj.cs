/*
 * Displays a given letter in its text mesh.
 */
using UnityEngine;

public class LetterGameNeededObj : MonoBehaviour
{
    public TextMesh textMeshObj;

    public void SetLetter(string newLetter)
    {
        textMeshObj.text = newLetter;
    }
}
