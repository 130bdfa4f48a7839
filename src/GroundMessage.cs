/*
 * Only holds a TextMesh reference; Start and Update are empty.
 */
using UnityEngine;

public class GroundMessage : MonoBehaviour
{
	public TextMesh textMesh;
	

	void Start ()
	{

	}

	void Update()
	{

	}
}
