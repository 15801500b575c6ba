/*
 * Plays the credits logo animation on start with the banner ad hidden, and leaves the scene
 * through PopScene, with a click sound, when the button or Escape fires loadMainMenuScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UICreditsAnimatorCtr : MonoBehaviour {
    private Animator animator;
	// Use this for initialization
	void Start () {
        SAdsManager.GetInstance ().HideBanner();

        animator = GetComponent<Animator> ();
        animator.Play ("logo_credit");
    }	

    public void loadMainMenuScene()
    {
        SSoundManager.GetInstance().playSoundFX( TypeSound.TS_CLICK );
        SScenesManager.GetInstance().PopScene(0);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            loadMainMenuScene();
        }

	}
}
