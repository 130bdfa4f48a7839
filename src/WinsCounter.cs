/*
 * Shows a player's win count as a row of rose icons, up to five, or beyond five as the single rose
 * template with an "x" count label. SetWinCount rebuilds the display from scratch, while AddRose
 * appends one rose and switches to the count label once the row is full. Clones are tracked in
 * roseList and destroyed by ResetRoses.
 */
using UnityEngine;

public class WinsCounter : MonoBehaviour {
	/// <summary>
	/// Counts above this switch from individual icons to the template with text.
	/// </summary>
	private static int roseCountShowText = 5;
	
	public GameObject roseObjCopy;
	public TextMesh textMeshObj;
	
	private int roseCount;
	/// <summary>
	/// Ten slots, though the icon path never fills more than five.
	/// </summary>
	private GameObject[] roseList = new GameObject[10];
	private float roseMoveWidth = 0.8f;
	
	
	void Awake() {
		textMeshObj.gameObject.SetActive(false);
		roseObjCopy.gameObject.SetActive(false);
	}
	
	public void SetParent(GameObject parentObj) {
		this.transform.parent = parentObj.transform;
		roseObjCopy.transform.parent = parentObj.transform;
	}
	
	public void ResetRoses() {
		roseCount = 0;
		roseObjCopy.gameObject.SetActive(false);
		textMeshObj.gameObject.SetActive(false);
		
		for (int o = 0; o < roseList.Length; o++) {
			if (roseList[o] != null) {
				Destroy(roseList[o].gameObject);
				roseList[o] = null;
			}
		}
	}
	
	// Number of roses initially, include the final round
	public void SetWinCount(int newCount) {
		if (newCount > 0) {
			if (newCount > roseCountShowText) {
				// Text mode reuses the template object itself rather than a clone, moved onto this
				// counter.
				ResetRoses();

				roseCount = newCount;
				roseObjCopy.gameObject.SetActive(true);
				roseObjCopy.transform.parent = gameObject.transform;
				roseObjCopy.transform.position = this.transform.position;
				
				textMeshObj.gameObject.SetActive(true);
				// For example, 7 wins shows "x7".
				textMeshObj.text = "x" + roseCount;
			}
			else {
				ResetRoses();
				while (roseCount < newCount) {
					if (roseCount < roseList.Length) {
						roseList[roseCount] = Instantiate(roseObjCopy, transform.position, Quaternion.identity);
						roseList[roseCount].SetActive(true);
						roseList[roseCount].transform.parent = gameObject.transform;
						// Icons sit 0.8 local units apart, e.g. 3 wins puts them at x = 0, 0.8 and
						// 1.6.
						roseList[roseCount].transform.localPosition = new Vector3(roseMoveWidth*roseCount, 0f, 0f);
						roseList[roseCount].transform.eulerAngles = gameObject.transform.eulerAngles;
					}
					roseCount++;
				}
			}
		}
		else {
			ResetRoses();
		}
		// Whatever the count, the counter is only visible outside single player.
		gameObject.SetActive(!GameController.staticGC.singlePlayer);
	}
	
	public void AddRose() {
		// Past roseCountShowText wins the icon with its count shows instead.
		if (roseCount >= roseCountShowText) {
			// Rebuilding through SetWinCount turns the fifth-to-sixth step from icons into the
			// "x6" label.
			SetWinCount(roseCount + 1);
			return;
		}
		if (roseCount < roseList.Length) {
			roseList[roseCount] = Instantiate(roseObjCopy, transform.position, Quaternion.identity);
			// This localPosition is set while the clone has no parent, so it acts as a world
			// position, and the parent assignment below keeps it. The offset therefore runs along
			// world x, and no rotation is copied, unlike in SetWinCount.
			roseList[roseCount].transform.localPosition = this.transform.position + new Vector3(roseMoveWidth*roseCount, 0f, 0f);
			roseList[roseCount].transform.parent = gameObject.transform;
			roseList[roseCount].SetActive(true);
		}
		roseCount++;
	}
	
	void Update() {
	}
}
