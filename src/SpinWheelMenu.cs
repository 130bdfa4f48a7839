using UnityEngine;

public class SpinWheelMenu : MenuBase {

	public SpinWheelObj spinWheelObj;
	Vector3 posOffset = new Vector3(0, 0, -7.5f);
		
	public override void TurnOff()
	{
		base.TurnOff();		
		spinWheelObj.TurnOff();
	}
	public override void TurnOn()
	{
		base.TurnOn();		
		spinWheelObj.TurnOn();
		
		// Opening the wheel marks the next-play menu's wheel message as already shown.
		SingleNextPlayMenu.spinWheelMessageDone = true;
	}
}
