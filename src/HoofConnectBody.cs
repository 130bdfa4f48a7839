/*
 * Follows the parent's position at the offset captured in Start, ignoring the parent's rotation.
 */
using UnityEngine;


public class HoofConnectBody : MonoBehaviour
{
	Vector3 offset;
	
	void Start()
	{
		offset = transform.parent.position - transform.position;
	}
	
	void Update()
	{
		transform.position = transform.parent.position - offset;
	}
}
