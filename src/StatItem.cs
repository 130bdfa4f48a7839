/*
 * One stats row: TurnOn writes a title and a value into its two text meshes.
 */
using UnityEngine;

public class StatItem : MonoBehaviour {
	
	public TextMesh title;
	public TextMesh statValue;
	
	public void TurnOn(string newTitle, string newStatText){
		title.text = newTitle;
		statValue.text = newStatText;
	}
	
}
