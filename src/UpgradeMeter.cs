/*
 * Row of hoof sprites showing an upgrade level out of 10. The first call builds the row by cloning
 * the template hoof. Each call then lights the first newMeterSize hoofs, dims the rest and writes
 * the number into the optional text.
 */
using UnityEngine;

public class UpgradeMeter : MonoBehaviour {
	public static int upgradeMax = 10;

	int meterSize;
	public GameObject hoofCopyObj;
	/// <summary>
	/// Sized from upgradeMax when the component is created.
	/// </summary>
	GameObject[] hoofArtList = new GameObject[upgradeMax];

	public TextMesh meterTextNum;

	static Color offColor = new Color(0.3f,0.2f,0.2f,1.0f);
	static Color onColor = new Color(1.0f,1.0f,1.0f,1.0f);

	bool initted;

	// Use this for initialization
	void Start () {
	
	}

	public void TurnOnMeter(int newMeterSize){
		// Built lazily on the first call. The template itself becomes slot 0, and slots 1..9 are
		// clones spaced 1.1 times the template's x scale apart. With a scale of 0.5, hoofs sit
		// 0.55 units apart.
		if (!initted) {
			initted = true;
			hoofArtList[0] = hoofCopyObj;
			for (int i = 1; i < hoofArtList.Length; i++) {
				hoofArtList[i] = Instantiate(hoofCopyObj,hoofCopyObj.transform.position,Quaternion.identity);
				hoofArtList[i].transform.parent = transform;
				Vector3 pos = hoofCopyObj.transform.position+new Vector3(i*(hoofCopyObj.transform.localScale.x*1.1f),0,0);
				hoofArtList[i].transform.position= pos;
				hoofArtList[i].transform.localScale = hoofCopyObj.transform.localScale;
			}
		}

		meterSize = newMeterSize;
		for (int i = 0; i < hoofArtList.Length; i++) {
			// Hoofs below meterSize are lit white. Sizes of 10 or more light them all, and 0 or
			// less lights none.
			if (i<meterSize) {
				SpriteRenderer hoofSprite = hoofArtList[i].GetComponent<SpriteRenderer>();
				hoofSprite.material.color = new Color(onColor.r,onColor.g,onColor.b,onColor.a);

			}
			else {
				SpriteRenderer hoofSprite = hoofArtList[i].GetComponent<SpriteRenderer>();
				hoofSprite.material.color = new Color(offColor.r,offColor.g,offColor.b,offColor.a);
			}
		}

		if (meterTextNum != null) {
			meterTextNum.text = ""+meterSize;
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
