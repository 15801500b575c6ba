/*
 * On Start, requests a rewarded video and polls every 5 seconds until it loads, then shows it with
 * no callback target.
 */
using UnityEngine;

public class pruebaGoogleAds : MonoBehaviour {

	private string path = "elly.mp4";

	// Use this for initialization
	void Start () {
		SAdsManager.GetInstance().LoadVideoReward();
		checkVideoLoad();

	}
	
	void launchVideo(){

		Debug.Log ("launchVideo");
		Handheld.PlayFullScreenMovie(path,Color.black);
	
	}

	void checkVideoLoad(){
		if(SAdsManager.GetInstance().IsVideoRewardLoaded()){
			SAdsManager.GetInstance().ShowRewardBasedVideo(null,null);
		}else{
			// Invoke calls the method by name, so renaming checkVideoLoad breaks the polling;
			// checkInterstitialLoad polls interstitials the same way.
			Invoke("checkVideoLoad",5);
		}
	}

	void checkInterstitialLoad(){
		if(SAdsManager.GetInstance().IsInterstitialLoad()){
			SAdsManager.GetInstance().ShowInterstitial();
		}else{
			Invoke("checkInterstitialLoad",5);
		}

	}

}
