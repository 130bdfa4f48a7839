/*
 * ButtonBase subclass whose own Start and Update methods are empty.
 */
using UnityEngine;

public class BuyStuffButton : ButtonBase
{

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
}
