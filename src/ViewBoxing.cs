/*
 * Keeps an object centred on the 2D camera at depth −4. On any platform other than the Windows
 * player, the Windows editor or the OSX player, it deactivates itself in Start.
 */
using UnityEngine;

public class ViewBoxing : MonoBehaviour {
	
	void Start () {
		if ((Application.platform != RuntimePlatform.WindowsPlayer) && (Application.platform != RuntimePlatform.WindowsEditor) && (Application.platform != RuntimePlatform.OSXPlayer)) {
			this.gameObject.SetActive(false);
		}
	}
	
	void Update () {
		this.transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x, GameController.staticGC.camera2D.transform.position.y, -4);
	}
}
