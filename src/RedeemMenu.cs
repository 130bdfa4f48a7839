/*
 * Lets the player type a code on a number-pad on-screen keyboard, sends it as a query parameter to
 * the rewards URL, and grants rewards from the comma-separated reply. ProcessButtonDown opens the
 * keyboard. Update polls the keyboard each frame and, once it is done, builds the URL and starts
 * the MakeWebRequest coroutine, which parses the reply, toggles the result objects and grants the
 * rewards. TurnOn clears the keyboard, the text and all four result objects, so a reopened menu
 * starts blank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RedeemMenu : MenuBase
{
	TouchScreenKeyboard keyboard;
	string codeText = "";
	public GameObject codeWorkedObjRoses;
	public GameObject codeWorkedObjParty;
	public GameObject codeWorkedObjTVAds;
	public GameObject codeFailedObj;

	public string rewardsUrl = "https://rewards.example/Remote/RemoteV2.aspx";
	/// <summary>
	/// Set by Update just before the coroutine starts and read by MakeWebRequest, so it holds the
	/// request for the most recently entered code.
	/// </summary>
	string url = string.Empty;
	public override void TurnOn ()
	{
		base.TurnOn ();
		keyboard = null;
		codeText = "";
		codeWorkedObjRoses.SetActive (false);
		codeWorkedObjParty.SetActive (false);
		codeWorkedObjTVAds.SetActive (false);
		codeFailedObj.SetActive (false);
	}

	public override void Update ()
	{
		base.Update ();
		// The keyboard is dropped right after its text is read, so each entry sends one request
		// instead of one on every frame the keyboard reports done.
		if (keyboard != null && keyboard.done == true) {
			codeText = keyboard.text;
			if (GameController.DebugLog)
				Debug.Log (name + " redeem code entered: " + codeText);
			keyboard = null;
			// Escaping keeps characters such as spaces or ampersands in the code from breaking the
			// query string.
			url = rewardsUrl + "?password=" + WWW.EscapeURL (codeText);
			StartCoroutine (MakeWebRequest ());
		}
	}


	public override bool ProcessButtonDown (ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		switch (buttonIndex) {
		case ButtonBase.BUTTONS.REDEEM_CODE:
			keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.NumberPad);
			return true;
			
		}
		return false;
	}

	IEnumerator MakeWebRequest ()
	{
		WWW www = new WWW (url);
		// The coroutine resumes once the request has finished, whether it succeeded or not.
		yield return www;

		string unlockString = www.text.Trim ();

		int addGoldRoses=0;
		int removeTVAds=0;
		int unlockPartyMode=0;
		int blank4 = 0;
		int blank5 = 0;
		string[] data = unlockString.Split (',');
		// A reply needs at least five fields, and any past the fifth are ignored. For example
		// "0,1,0,0,0" hides the roses and party objects, shows the TV ads object and removes ads.
		// A shorter reply changes no result object and grants nothing.
		if (data != null && data.Length > 4) {
			// TryParse writes 0 for a field that is not an integer, so a bad field counts as no
			// reward.
			int.TryParse (data [0], out addGoldRoses);  //add gold roses to the account
			int.TryParse (data [1], out removeTVAds); //remove tv ads from the account
			int.TryParse (data [2], out unlockPartyMode); // unlock party track
			int.TryParse (data [3], out blank4);
			int.TryParse (data [4], out blank5);
		
			codeWorkedObjRoses.SetActive (false);
			codeWorkedObjParty.SetActive (false);
			codeWorkedObjTVAds.SetActive (false);
			bool thingsFound = false;
			if (addGoldRoses > 0) {
				codeWorkedObjRoses.SetActive (true);
				thingsFound = true;
				GameController.staticGC.AddGoldRoseCollect (addGoldRoses);
			}
			if (removeTVAds > 0) {
				codeWorkedObjTVAds.SetActive (true);
				thingsFound = true;
				RoseShopMenu.staticThis.RemoveTVAdsStart ();

			}
			if (unlockPartyMode > 0) {
				codeWorkedObjParty.SetActive (true);
				thingsFound = true;
				UnlockAllTracksMenu.staticThis.UnlockAllTracks ();
			}
			// The failure object is shown only when all three reward fields are zero or less.
			codeFailedObj.SetActive (thingsFound == false);

			if (thingsFound == true) {
				// Progress is saved only when at least one reward was granted.
				GameController.staticGC.SaveGameProgress ();
			}
			if (GameController.DebugLog)
				Debug.Log (" Response: " + www.text);
		}
	}

}
