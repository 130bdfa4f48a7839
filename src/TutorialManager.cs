/*
 * Cycles through the manager's child objects as tutorial messages, showing exactly one child at a
 * time and wrapping back to the first. CleanUp re-enables the manager and shows the next message
 * in turn.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
	int messageIndex;
	int messageMax;
	GameObject activeChild;
	float currentStateTimer;

	void Start () {
	}

	public void CleanUp() {
		gameObject.SetActive(true);
		SetNextMessage();
		currentStateTimer = 0;
	}

	/// <summary>
	/// Shows the child at messageIndex, then advances the index. The child count is recounted on
	/// every call. With 3 children, calls show 0, 1, 2, and after 2 the index reaches 3 &gt;= 3 and
	/// wraps to 0.
	/// </summary>
	public void SetNextMessage() {
		int i = 0;
		foreach (Transform child in transform) {
			if (messageIndex == i) {
				child.gameObject.SetActive(true);
				activeChild = child.gameObject;
			}
			else {
				child.gameObject.SetActive(false);
			}
			i++;
		}

		messageMax = i;
		messageIndex++;

		if (messageIndex >= messageMax) {
			messageIndex = 0;
		}
	}

	void Update () {
	}
}
