/*
 * Shows a sliding achievement banner and records achievement progress in the saved-game store.
 * sendAchievement finds each entry in achievementArray that matches the given achievement and
 * compares its required iterations with the saved count. On the final iteration it fills the
 * banner's icon and texts and slides the banner into view, and hideAchievement slides it back out
 * after hideAchievementSeconds. GetInstance returns null until Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour {
	/// <summary>
	/// Unity stores these values as integers, so inserting or reordering members changes which
	/// achievement each serialized achievementArray entry refers to.
	/// </summary>
	[System.Serializable]
	public enum AchievementList {
		// TUTORIAL
		GET_PATO,
		GET_ELLY,
		GET_PATO_ELLY,
		TURN_180,
		RUN_BACKWARDS,
		DOBLE_JUMP,
		INVENCIBLE_OBSTACLES,
		STRIKE_POSE,
		STRIKE_POSE_BACKWARD,
		JUMP_BACKWARD,
		// NEW CHARACTER
		DISTANCE_500,
		// BACKWARD
		DISTANCE_BACKWARD_500,
		// PHOTO
		TAKE_PHOTO,
		// POWERUPS
		TURN_360,
		INVENCIBLE_OBSTACLES_X10,
		JUMP_TURN_DOBLEJUMPBACKWARD,
		JUMP_BACKWARD_POSE,
		JUMP_DISTANCE,
		TURN_360_X10,
		DISTANCE_1000,
		DISTANCE_PATOELLY_1000,
		TURN_540,
		INVENCIBLE_OBSTACLES_X100,
		JUMP_POSEX4_TURN180_JUMPBACKWARD_POSEBACKWARD,
		JUMPBACKWARD_POSEBACKWARDX4_TURN180_JUMP_POSE,
		// PHOTO
		TAKE_PHOTOX10,
		// POSES
		ALLPOSES_ALLPLAYERS,
	}
	[System.Serializable]
	public struct AchievementData{
		public string title;
		public string description;
		public int valueCoins;
		public string imageStr;
		// Iterations to do achievement
		public int iterations;
		// Is a Google achievement ? yes/no
		public bool isGoogleAchieve;
		// Enum achievement
		public AchievementList achievement;
	}
	private static AchievementManager instance = null;
	
	public Image icon;
	public Text title;
	public Text description;
	public Text valueAchieve;
	
	public float hideAchievementSeconds;
	public AchievementData[] achievementArray;
	private Vector3 showImagePosition;
	private Vector3 hideImagePosition;
	Vector2 sizeCanvas = new Vector2(1920, 1080);
	
	public static AchievementManager GetInstance()
	{
		return instance;
	}
	
	void Awake()
	{
		instance = this;
		// get image position
		showImagePosition = transform.position;
		// Set hidden image
		transform.localPosition = new Vector3(0,-(sizeCanvas.y / 2 + this.GetComponent<RectTransform>().rect.height),0);
		// The banner's placement in the editor is kept as the shown position. The banner is then
		// moved below the 1920x1080 reference canvas by half the canvas height plus its own
		// height, so a banner 200 units tall goes to local y -740, and that world position becomes
		// the hidden position.
		hideImagePosition = transform.position;
		// Invoke finds the method by its name, so renaming showAchievement or hideAchievement
		// breaks these calls without a compile error.
		Invoke("showAchievement",2.0f);
	}
	
	// Set data parameters
	void setDataAchievement(AchievementData data){
		icon.overrideSprite = Resources.Load<Sprite> ("images/achievements/"+ data.imageStr);
		title.text = data.title;
		description.text = data.description;
		valueAchieve.text = data.valueCoins.ToString ();
	}
	
	// Send google achievement
	private void sendGooglePlayAchievement(AchievementData data){
		if (data.isGoogleAchieve) {
		}
	}
	
	// Implementation of show achievement
	void showAchievement() {
		STweenManager.GetInstance().iTweenMoveTo (gameObject, showImagePosition, 0.5f, 0, STweenManager.EaseType.ET_SPRING);
		Invoke ("hideAchievement", hideAchievementSeconds);
	}
	// Implementation of hide achievement
	void hideAchievement() {
		STweenManager.GetInstance().iTweenMoveTo (gameObject, hideImagePosition, 0.5f, 0, STweenManager.EaseType.ET_LINEAR);
	}
	
	// Send achievement
	public void sendAchievement(AchievementList achievement){
		// Find achievement
		for (int i = 0; i < achievementArray.Length; ++i) {
			AchievementData ad = achievementArray [i];
			// when achievements is the same, send achievement
			if (achievement == ad.achievement) {
				// iterValue is the number of iterations still missing before this call. With 10
				// required and 9 saved it is 1, so the banner shows and the tenth is saved; with 3
				// saved it is 7 and only progress is saved; at 0 or below nothing happens.
				int iterValue = ad.iterations - SGamePackageSaveNew.GetInstance().getAchievementValue (achievement);
				// Show achievements if the iteration is complete for the first time
				if (iterValue == 1) {
					setDataAchievement (ad);
					sendGooglePlayAchievement(ad);
					showAchievement ();
					SGamePackageSaveNew.GetInstance().setAchievement (ad.achievement);
					Debug.Log ("LOGRO CONSEGUIDO");
				} else if(iterValue > 1) {
					sendGooglePlayAchievement (ad);
					SGamePackageSaveNew.GetInstance().setAchievement (ad.achievement);
				}
			}
		}
	}
}
