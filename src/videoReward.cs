/*
 * Counts down on screen from timeToDiscount: the first step comes after 3 seconds, then one per
 * second, and back runs 0.2 seconds after the label reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class videoReward : MonoBehaviour {
	public Text timer;

	public int timeToDiscount = 10;

	// Use this for initialization
	void Start () {
		SAdsManager.GetInstance().LoadVideoReward();
		timer.text = timeToDiscount.ToString();
		Invoke("discountTimer",3);
	}

	void discountTimer(){
		// The count is read back from the label, so text that is not an integer makes int.Parse
		// throw; with a start of 2, the labels read 2, 1, 0.
		int timersec = int.Parse(timer.text);
		if(timersec>1)
			Invoke("discountTimer",1);
		else 
			Invoke("back",0.2f);
		timer.text = (timersec-1).ToString();
	}

	public void launch(){
		if(SAdsManager.GetInstance().IsVideoRewardLoaded()){
			SAdsManager.GetInstance().ShowRewardBasedVideo(gameObject,"setVideoRewardCoins");
		}
	}

	public void setVideoRewardCoins(object [] param){
	}

	public void back(){
		Debug.Log("SALIR");
	}
}
