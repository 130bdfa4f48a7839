using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads front: the no-argument forms use the rewarded video placement, the (false) forms the
/// plain video placement of the in-race TV ad.
/// </summary>
public class AdThing : MonoBehaviour
{
	public static AdThing staticThis;

	public string gameId = "1000000";
	public bool testMode = false;

	static string rewardedPlacement = "rewardedVideo";
	static string videoPlacement = "video";

	void Awake ()
	{
		staticThis = this;
	}

	void Start ()
	{
		Advertisement.Initialize (gameId, testMode);
	}

	public bool UnityAdIsReady ()
	{
		return UnityAdIsReady (true);
	}

	public bool UnityAdIsReady (bool rewarded)
	{
		return Advertisement.IsReady (rewarded ? rewardedPlacement : videoPlacement);
	}

	public void UnityAdShow ()
	{
		UnityAdShow (true);
	}

	public void UnityAdShow (bool rewarded)
	{
		if (GameController.DebugLog)
			Debug.Log (name + " UnityAdShow rewarded " + rewarded);
		Advertisement.Show (rewarded ? rewardedPlacement : videoPlacement);
	}

	public bool AdIsShowing ()
	{
		return Advertisement.isShowing;
	}
}
