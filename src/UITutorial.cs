/*
 * Shows tutorial panels over the game. Open looks up the step matching a flag, fills its texts and
 * image, sets Time.timeScale to 0, stops the camera and car sound, and slides the panel up from
 * below the screen. Close slides the panel back down, and its completion calls continueGame, which
 * saves, restores time scale 1 and resumes the camera, car sound and banner. The tweens ignore
 * time scale, so they run while the game is frozen. Start also publishes the component through the
 * static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour {
    /// <summary>
    /// When true, Open returns at once and no tutorial appears.
    /// </summary>
    public bool TestingMode = false;

    // CAMERA
    public MovementCamera cameraMain;

    // CAR
    MovementCar car;

    // TUTORIAL
    public TutorialData tutoData;
    public Text UpperText;
    public Image MiddleImage;
    public Text BottomText;

    public GameObject shadow;

    private RectTransform tutorialElement;
    private Vector2 fromPosition;
    private Vector2 targetPosition;

    [HideInInspector]
    public static UITutorial instance;

    // Use this for initialization
    void Start() {
        shadow.SetActive(false);
        tutorialElement = gameObject.GetComponent<RectTransform>();
        
        // Places the panel fully below the screen: with Screen.height 1080 and a height of 400, y
        // = -20 - 540 - 400 = -960. Screen.height / 2 uses integer division.
        tutorialElement.anchoredPosition = new Vector2(0, -20-Screen.height/2-tutorialElement.sizeDelta.y);
        targetPosition = new Vector2(0, 0);
        fromPosition = new Vector2(0, -20-Screen.height/2-tutorialElement.sizeDelta.y);

        instance = this;
    }
    
    public void Open(TutorialData.TutorialFlag tuto) {
        if (TestingMode) {
            return;
        }


        Debug.Log("Open "+tuto.ToString());
        // Only the first step whose flag matches is used; if none match, the previous texts and
        // image stay.
        foreach(TutorialData.TutorialStep it in tutoData.tutorial) {
            if (it.StepFlag == tuto) {
                // An empty or null text key leaves the current text unchanged.
                if (it.UpperText != null && it.UpperText.Length > 0) {
                    Translation.GetInstance().getString(UpperText, it.UpperText);
                }
                MiddleImage.sprite = it.Image;
                if (it.BottomText != null && it.BottomText.Length > 0) {
                    Translation.GetInstance().getString(BottomText, it.BottomText);
                }
                break;
            }
        }

        // Freezes gameplay; the panel's tween still moves because it ignores time scale.
        Time.timeScale = 0.0f;

        if(cameraMain)
        {
            cameraMain.cameraUpdate(false);
        }

        // The car is looked up lazily by the Player tag; if none is found, its sound and the
        // banner are left alone.
        if(car == null)
        {
            GameObject objCar = GameObject.FindGameObjectWithTag("Player");
            if (objCar != null) {
                car = objCar.GetComponent<MovementCar>();
            }
                
        }
        if(car != null)
        {
            car.pauseSoundCar();
            SAdsManager.GetInstance().HideBanner();
        }
        shadow.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash("from",fromPosition, "to",targetPosition, "time",0.5f
                                               , "onupdatetarget",this.gameObject,"onupdate","MoveGuiElement"
                                               , "ignoretimescale", true));
    }

    public void Close() {
        Debug.Log("Close");
        // continueGame runs only after this slide-out finishes, so gameplay stays frozen until the
        // panel is off screen.
        iTween.ValueTo(gameObject, iTween.Hash("from",targetPosition, "to",fromPosition, "time",0.5f
                                               , "onupdatetarget",this.gameObject,"onupdate","MoveGuiElement"
                                               , "oncompletetarget",this.gameObject,"oncomplete","continueGame"
                                               , "ignoretimescale", true));
    }

    public void MoveGuiElement(Vector2 position) {
        tutorialElement.anchoredPosition = position;
    }

    public void continueGame()
    {
        SSaveLoad.save();

        // Undoes the freeze from Open.
        Time.timeScale = 1.0f;

        if(cameraMain)
        {
            cameraMain.cameraUpdate(true);
        }

        if(car == null)
        {
            GameObject objCar = GameObject.FindGameObjectWithTag("Player");
            if (objCar != null) {
                car = objCar.GetComponent<MovementCar>();
            }	
        }
        if(car != null)
        {
            car.playSoundCar();
            // The banner is reloaded at the top only when a car was found, mirroring the hide in
            // Open.
            SAdsManager.GetInstance().LoadBanner(AdsPosition.Top);
        }
        shadow.SetActive(false);
    }
}
