// Stands in for the game's ad service (SAdsManager, AdsPosition). No ad network is reached: banners
// do nothing, load requests never complete (no video or interstitial is ever loaded), and a
// rewarded video answers its target's method, on the next frame as when the ad closes, with
// new object[]{"null"}: not paid.
// Test switch, set only by a test's own code: loadForTest makes LoadVideoReward and
// LoadInterstitial complete.
using UnityEngine;

public enum AdsPosition
{
	Top
}

public class SAdsManager : MonoBehaviour
{
	public static bool loadForTest;

	private static SAdsManager instance = null;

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
	}

	public void HideBanner()
	{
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
			videoTarget.SendMessage(method, new object[] { "null" });
		}
	}
}
