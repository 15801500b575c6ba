/*
 * Runs the loading screen. It hides the banner, caps the frame rate, shows a random translated tip
 * and starts loading the play screen asynchronously while pulsing the loading text. It resets
 * achievement states, quests and per-run variables. changeScene activates the loaded scene only
 * once progress has been reported.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{   
    public Text LoadingText, tipText;
    [HideInInspector]
    public static string[] tips = { "User29", "User30", "User31", "User32", "User33", "User34", "User35", "User36", "User37", "User38" };
    float loadProgress;
    void Start()
    {

        SAdsManager.GetInstance().HideBanner();
        Application.targetFrameRate = 30;

        // The upper bound of Random.Range for ints is exclusive, so this picks 0 to 9, one for
        // each of the 10 tip keys.
        int index = UnityEngine.Random.Range(0, 10);
        Translation.GetInstance().getString(tipText, tips[index]);

        SScenesManager.GetInstance().PushSceneAsync(SceneNames.SN_PLAYSCREEN);
        
        iTween.ValueTo( this.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.5f,
			"looptype", iTween.LoopType.pingPong,
			"onupdatetarget", gameObject,
			"onupdate", "changeColor",
			"ignoretimescale", true));

        Achieve.GetInstance().resetAllStates();
        SGamePackageSaveNew.GetInstance().ResetQuest();
        permanentVariables.GetInstance().resetVariables();
    }

	private void changeColor(float value){
		Color c = new Color(LoadingText.color.r, LoadingText.color.g, LoadingText.color.b, value);
		LoadingText.color = c;
	}

    // Update is called once per frame
    void Update()
    {
        loadProgress = SScenesManager.GetInstance().getAsyncProgress();
    }

    public void changeScene()
    {
        // Calls made before the reported progress reaches 0.9 do nothing, and the music keeps
        // playing.
        if (loadProgress >= 0.9f)
        {
            SScenesManager.GetInstance().activeScene();
            SSoundManager.GetInstance().stopMusic();
        }
    }
}
