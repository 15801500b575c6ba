/*
 * Freezes the game while the key-found screen is shown; EndAnimation resumes time and the camera,
 * hides the screen and opens the chests tutorial the first time.
 */
using UnityEngine;

public class ScreenKeyLogic : MonoBehaviour {
	public MovementCamera cameraMain;

	void OnEnable(){
		// A time scale of 0 stops FixedUpdate and scaled time until EndAnimation sets it back to
		// 1.
		Time.timeScale = 0;
		cameraMain.cameraUpdate (false);
		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_KEY_FOUND);
	}

	public void EndAnimation()
	{
		Time.timeScale = 1;
		cameraMain.cameraUpdate (true);
		gameObject.SetActive (false);

		if( (SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.COFRES) == 0 )
		{
			SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.COFRES;
			UITutorial.instance.Open(TutorialData.TutorialFlag.COFRES);
		}
	}
}
