/*
 * Controls the in-game HUD: pausing and resuming a run, plus the continue popup shown when a run
 * ends. Pausing sets Time.timeScale to 0 and halts the camera, car sound, music, iTween and bullet
 * time, and playHUD undoes each of these. openNutReward fills the popup with the run's results and
 * quest progress, then starts a 10 second countdown. If the countdown runs out the game ends,
 * unless the player continues first by paying nuts or watching a rewarded video. Continuing
 * reloads the active scene, while ending moves to the score scene.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIGameAnimatorCtr : MonoBehaviour {
    private Animator animator;
    public MovementCamera cameraMain;
    private GameObject _HUDPause;
    private GameObject _HUDPlay;
    private GameObject _NutReward;
    private MovementCar car;
    public BulletTime bulletTime;
    /// <summary>
    /// Set once a video has rewarded a continue. After that, a later callback reporting no reward
    /// no longer ends the game.
    /// </summary>
    private bool isVideoReward;
    private bool isButtonVideoRewardTouch;

    [System.Serializable]
    public struct ScoreQuest
    {
        public Image QuestIcon;
        public Text Description;
        public Slider Progress;
        public Text ProgressText;
        public Text Reward;
    };

    public QuestData _questData;

    [System.Serializable]
    public struct _ResumePopup
    {
        public Text Distancia;
        public Text Tuercas;
        public Text Total;
    }
    
    [SerializeField,Header ("Continue POPUP")]
	_ResumePopup ContinueScreen;
    
    [SerializeField]
    private Text _nutsContinueTimeout;
    /// <summary>
    /// Seconds left on the continue countdown. Update counts down any value above 0, and 0 stops
    /// it.
    /// </summary>
    private float nutsValue = 0;
    
    [SerializeField, Header("Combobox Quest")] 
    private ScoreQuest[] ContinueQuest = new ScoreQuest[3];
    
    // Use this for initialization
    void Start ()
    {
        animator = GetComponent<Animator> ();
        // These objects are found by name, so the scene must contain HUD_Game, HUD_Pause and
        // NutRewardPopup. HUD_Game also needs a PauseBtn child for hidePauseButton.
        _HUDPlay = GameObject.Find("HUD_Game");
        _HUDPause = GameObject.Find("HUD_Pause");
        _NutReward = GameObject.Find("NutRewardPopup");

        _HUDPause.SetActive(false);
        _HUDPlay.SetActive(true);
        _NutReward.SetActive(false);

        SAdsManager.GetInstance ().HideBanner();
        isVideoReward = false;
        isButtonVideoRewardTouch = false;
    }	

    public void takeScreenShoot(){

    }

    public void pauseHUD()
    {

        Debug.Log("PAUSE BUTTON");
        SSoundManager.GetInstance().playSoundFX (TypeSound.TS_CLICK);
        _HUDPause.SetActive(true);
        _HUDPlay.SetActive(false);
        Time.timeScale = 0f;
        cameraMain.cameraUpdate(false);

        // The car is looked up by the Player tag on first use and then kept, so a Player object
        // with MovementCar must exist when pausing.
        if (car == null ){
            car = GameObject.FindGameObjectWithTag("Player").GetComponent<MovementCar>();
        }
        car.pauseSoundCar();
        SSoundManager.GetInstance().pauseMusic();
		iTween.Pause();
        bulletTime.pauseGame(true);
        Debug.Log("SALIR PAUSE BUTTON");
    }

    public void playHUD()
    {
        _HUDPause.SetActive(false);
        _HUDPlay.SetActive(true);
        Time.timeScale = 1f;
        cameraMain.cameraUpdate(true);

        if (car == null ){
            car = GameObject.FindGameObjectWithTag("Player").GetComponent<MovementCar>();
        }
        car.playSoundCar();
        SSoundManager.GetInstance().playMusic();
		iTween.Resume();
        bulletTime.pauseGame(false);
    }

    public void hidePauseButton()
    {
		_HUDPlay.transform.Find("PauseBtn").gameObject.SetActive(false);
    }



    void SetupGameValues(){
        permanentVariables runValues = permanentVariables.GetInstance();        
        ContinueScreen.Distancia.text = runValues.distance.ToString();
        ContinueScreen.Tuercas.text = runValues.nuts.ToString();
		ContinueScreen.Total.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();
    }

    /// <summary>
    /// Fills each popup quest row from the entry at the same position in questProgress, so
    /// questProgress needs at least as many entries as ContinueQuest. The reward comes from the
    /// quest's level, and progress comes from the achievement named Quest plus the quest index,
    /// e.g. index 4 reads Quest4.
    /// </summary>
    public void SetupQuest(){                       
        for (int idx = 0; idx < ContinueQuest.Length; idx++)
        {
            var QuestPrg = SGamePackageSaveNew.GetInstance().questProgress[idx];
            int Index = QuestPrg.index;
            switch (_questData.quests[Index].questType)
            {
                case QuestData.QuestType.QT_CHARACTER:
                    ContinueQuest[idx].QuestIcon.sprite = _questData.characterIcon;
                    break;
                case QuestData.QuestType.QT_COMBO:
                    ContinueQuest[idx].QuestIcon.sprite = _questData.comboIcon;
                    break;
                case QuestData.QuestType.QT_COINS:
                    ContinueQuest[idx].QuestIcon.sprite = _questData.coinsIcon;
                    break;
                case QuestData.QuestType.QT_TURN:
                    ContinueQuest[idx].QuestIcon.sprite = _questData.turnIcon;
                    break;
                case QuestData.QuestType.QT_POSE:
                    ContinueQuest[idx].QuestIcon.sprite = _questData.poseIcon;
                    break;
                case QuestData.QuestType.QT_DISTANCE:
                    ContinueQuest[idx].QuestIcon.sprite = _questData.runIcon;
                    break;
            }

            string description = _questData.quests[Index].description;
            Translation.GetInstance().getString(ContinueQuest[idx].Description, description);
            QuestData.QuestInfo questInfo = _questData.quests[QuestPrg.index];

            ContinueQuest[idx].Reward.text = _questData.rewards[questInfo.questLevel].coinsReward.ToString();
            string achievementName = "Quest" + Index.ToString();

            ContinueQuest[idx].ProgressText.text = Achieve.GetInstance().GetAchievementCountersProgress(achievementName);
            ContinueQuest[idx].Progress.value = Achieve.GetInstance().GetAchievementCountersPerCent(achievementName);
        }
    }

	// Update is called once per frame
	void Update()
	{	
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pauseHUD();	
		}

        if ( nutsValue > 0){            
            // Unscaled time keeps the countdown running even while timeScale is 0.
            nutsValue -= Time.unscaledDeltaTime;                    
            // Crossing zero clamps the value and ends the game. Because nutsValue is then 0, this
            // block never runs again.
            if(nutsValue < 0){
                nutsValue = 0;
                if(nutsValue == 0){
                    Debug.Log("End Game By Countdown");
                    EndGame();
                }               
            }
            // The label shows whole seconds left, so 9.4 shows 9.
            _nutsContinueTimeout.text = ((int) nutsValue).ToString ();
        }
	}

	private void OnApplicationPause (bool pauseStatus)
	{
        // Only going to the background pauses. The ad itself pauses the app, so the pause screen
        // is skipped after the player has pressed the video button.
        if ( pauseStatus && !isButtonVideoRewardTouch) {
            Debug.Log("HOME BUTTON");
            pauseHUD();
        }
    }

    public void openNutReward()
    {
		SetupGameValues();
        SetupQuest();        
        _NutReward.SetActive(true);
		// Starts the 10 second countdown. Both continue options set it back to 0 to stop it.
		nutsValue = 10;
    }

    public void NutRewardForContinue(){            
        Debug.Log("NutRewardForContinue");
        nutsValue = 0;
        // Takes 300 nuts and saves before the level reloads.
        SGamePackageSaveNew.GetInstance().player_nuts -= 300;
        SSaveLoad.save ();
        RestartGame();		
	}

    public void VideoRewardForContinue(){
        isButtonVideoRewardTouch = true;
        nutsValue = 0; 
        SAdsManager.GetInstance().ShowRewardBasedVideo(gameObject,"setVideoRewardCoins");
    }
	
	public void setVideoRewardCoins( object [] param ){
    	
		// The ads callback passes its status as the first element, and "null" means the video
		// closed without a reward.
		string status = (string)param[0];        
		Debug.Log("setVideoRewardCoins " + status);
        if (status == "null")
        {
            if (!isVideoReward) {
                Debug.Log("End Game By Video Reward Closed");
                EndGame();
            }
        }else{
            isVideoReward=true;
            Debug.Log("No resume");
            RestartGame();
        }				  
    }

    public void EndGame(){
		// Time.timeScale carries over scene loads, so it is reset to 1 before switching scenes.
		Time.timeScale = 1f;
        cameraMain.cameraUpdate (true);
        SScenesManager.GetInstance().PushScene(SceneNames.SN_SCORE);
    }

	public void RestartGame(){
		Debug.Log("------------> Restart Game");
		Time.timeScale = 1f;
		cameraMain.cameraUpdate (true);
        _NutReward.SetActive (false);
		// Resets the run state in permanentVariables, then reloads the current scene by build
		// index to start the level again.
		permanentVariables.GetInstance ().restartLevel ();
		UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);

	}


}
