// Stands in for the game's ad service (SAdsManager, AdsPosition). No ad network is reached: banners
// only keep their state, load requests never complete (no video or interstitial is ever loaded), and
// a rewarded video answers its target's method, on the next frame as when the ad closes, with
// new object[]{"null"}: not paid.
// Test switches, set only by a test's own code: loadForTest makes LoadVideoReward and
// LoadInterstitial complete; payForTest makes a shown rewarded video answer {"rewarded"}.
using UnityEngine;

public enum AdsPosition
{
	Top
}

public class SAdsManager : MonoBehaviour
{
	public static bool loadForTest;
	public static bool payForTest;

	private static SAdsManager instance = null;

	public bool bannerShown;
	public AdsPosition bannerPosition;
	private bool videoLoaded;
	private bool interstitialLoaded;
	private GameObject videoTarget;
	private string videoMethod;

	public static SAdsManager GetInstance()
	{
		if (instance == null)
		{
			GameObject gameObject = new GameObject("SAdsManager");
			GameObject.DontDestroyOnLoad(gameObject);
			instance = gameObject.AddComponent<SAdsManager>();
		}

		return instance;
	}

	public void LoadBanner(AdsPosition position)
	{
		bannerPosition = position;
		bannerShown = true;
	}

	public void HideBanner()
	{
		bannerShown = false;
	}

	public void LoadVideoReward()
	{
		videoLoaded = loadForTest;
	}

	public bool IsVideoRewardLoaded()
	{
		return videoLoaded;
	}

	/// <summary>
	/// The answer goes to method on target in the next Update; a null target or method gets none.
	/// </summary>
	public void ShowRewardBasedVideo(GameObject target, string method)
	{
		videoLoaded = false;
		videoTarget = target;
		videoMethod = method;
	}

	public void LoadInterstitial()
	{
		interstitialLoaded = loadForTest;
	}

	public bool IsInterstitialLoad()
	{
		return interstitialLoaded;
	}

	public void ShowInterstitial()
	{
		interstitialLoaded = false;
	}

	void Update()
	{
		if (videoTarget != null && videoMethod != null)
		{
			string method = videoMethod;
			videoMethod = null;
			videoTarget.SendMessage(method, new object[] { payForTest ? "rewarded" : "null" });
		}
	}
}
