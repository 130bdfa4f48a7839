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
		
		// Opening the wheel marks its end-menu message as already shown.
		SingleEndMenu.spinWheelMessageDone = true;
	}
}
