/*
 * Tints its renderer's material white at alpha 0.15 when off and 0.6 when on, and starts off from
 * Awake.
 */
using UnityEngine;


public class HoofArrow : MonoBehaviour
{
	Color offColor = new Color(1.0f, 1.0f, 1.0f, 0.15f);
	Color onColor = new Color(1.0f, 1.0f, 1.0f, 0.6f);

	public HoofArrow()
	{
	}
	
	public void Awake()
	{
		TurnOff();
	}
	
	public void TurnOff()
	{
		this.gameObject.GetComponent<Renderer>().material.color = offColor;
	}

	public void TurnOn()
	{
		this.gameObject.GetComponent<Renderer>().material.color = onColor;
	}
}
