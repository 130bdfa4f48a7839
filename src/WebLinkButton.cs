using UnityEngine;

public class WebLinkButton : ButtonBase {
	public string webLinkStr;
	/// <summary>
	/// The scheme is always prefixed, so webLinkStr must not include one.
	/// </summary>
	private string httpStr = "http://";
	
	public override void Start () {
		base.Start();
	}
	
	public override void ActivateButton () {
		base.ActivateButton();
		Application.OpenURL(httpStr + webLinkStr);
	}
}
