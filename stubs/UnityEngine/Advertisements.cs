// Stand-in for Unity Ads (UnityEngine.Advertisements): a plain ads service; an ad "shows" for adSeconds of real time, then is finished.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>Host: how long an ad shows, in Time.realtimeSinceStartup seconds.</summary>
		public static float adSeconds = 3f;
		static float showEnd = -1f;
		public static bool isInitialized { get; private set; }
		public static bool isShowing => showEnd >= 0f && Time.realtimeSinceStartup < showEnd;
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
		public static bool IsReady() => isInitialized && !isShowing;
		public static bool IsReady(string placementId) => IsReady();
		public static void Show() { Show(null); }
		public static void Show(string placementId)
		{
			if (!IsReady()) return;
			Debug.Log("Advertisement: showing an ad" + (placementId != null ? " (" + placementId + ")" : ""));
			showEnd = Time.realtimeSinceStartup + adSeconds;
		}
		internal static void Reset() { adSeconds = 3f; showEnd = -1f; isInitialized = false; }
	}
}
