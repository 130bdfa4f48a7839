/*
 * Purchase button that shows a price and blocks repeat presses. Each accepted press disables it
 * for 0.1 seconds, after which it re-enables itself and calls the parent menu's ButtonTryAvailable
 * with its index.
 */
using UnityEngine;

public class BuyButton : ButtonBase
{
	public TextMesh costText;
	float inUseTimeMax = 0.1f;
	float inUseTime;
	int cost;

	public override void Start()
	{
		base.Start();
	}


	public void SetCost( int newCost)
	{
		costText.text = "" + newCost;
		cost = newCost;
	}

	public int GetCost()
	{
		return cost;
	}

	public override void ActivateButton()
	{
		// base.ActivateButton may refresh the menu first; the SetAvailable(false) that follows
		// overrides whatever that refresh set.
		if( available && inUseTime <= 0f)
		{
			base.ActivateButton();
			inUseTime = inUseTimeMax;
			SetAvailable( false);
		}
	}

	public override void Update()
	{
		base.Update();
		if( inUseTime > 0f)
		{
			inUseTime -= Time.deltaTime;
			if( inUseTime <= 0f)
			{
				inUseTime = 0f;
				SetAvailable(true);
				if( parentMenu != null)
				{
					parentMenu.ButtonTryAvailable( buttonIndex);
				}
			}
		}
	}
}
