/*
 * A component with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class TestRigidObj : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		
	}
}
