/*
 * Drives the end-of-run score screen. Start pauses the banner, preloads an interstitial ad,
 * disables the buttons and fills in the run totals, quest list and upgrade notification from saved
 * data. Completed quests are found by CheckQuests and removed through animator states, which call
 * back into RewardQuestN and RemoveQuest to pay coins, save and rebuild the list. Leaving the
 * screen first pays any quest not yet rewarded. If an interstitial is ready it is shown, and
 * Update pushes the chosen scene on the next frame. The buttons re-enable once timeActivateButtons
 * has counted down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIScore : MonoBehaviour
{
    public QuestData _questData;

    [Serializable]
    public struct ScoreQuest
    {
        public Image   QuestIcon;
        public Text    Description;
        public Text    Reward;
    }



    [Serializable]
    public struct _ResumePopup
    {
        public Text Run;
        public Text Distancia;
        public Text Tuercas;
        public Text Total;
    }
    [SerializeField]
    ScoreQuest[] ResumeQuest = new ScoreQuest[3];

    [SerializeField]
    _ResumePopup ResumePopup;

    [SerializeField]
    GameObject notification;

    private Animator animator;

    /// <summary>
    /// Running total shown in the Run text; it starts at the saved run total and grows with each
    /// quest reward.
    /// </summary>
    private int run;

    /// <summary>
    /// Seconds left before Update re-enables the buttons; RemoveQuestAnimation resets it to 3 so
    /// the buttons stay locked while a removal plays.
    /// </summary>
    private float timeActivateButtons = 3.0f;

    /// <summary>
    /// Set by the Goto methods when an interstitial is shown, so that Update pushes currentScene on
    /// the following frame.
    /// </summary>
    private bool m_IsInterstitialShow;
    private SceneNames currentScene;

    public Button[] buttons;

    /// <summary>
    /// Marks which quest slots were already paid by RewardQuestN, so that RewardPendingQuest does
    /// not pay them twice.
    /// </summary>
    private bool[] questRewarded = new bool[3];

    // Use this for initialization
    void Start()
    {
        SAdsManager.GetInstance().HideBanner();
        SAdsManager.GetInstance().LoadInterstitial();

        Application.targetFrameRate = 30;
        SSoundManager.GetInstance().playMenu();
        SSoundManager.GetInstance().stopTension();

        // Buttons start disabled; Update enables them after the countdown.
        changeButtons(0);

        animator = GetComponent<Animator>();

        SetupResumePopup();
        SetupGameValues();
        SetupNotification();
    }
    void SetupGameValues()
    {
        permanentVariables pv = permanentVariables.GetInstance();

        ResumePopup.Distancia.text = pv.distance.ToString();
        ResumePopup.Tuercas.text = pv.nuts.ToString();
        // Keeps a copy of the run total so that rewards can be added to it without touching the
        // saved value.
        run = pv.total;
        ResumePopup.Run.text = pv.total.ToString();
        // Total shows the player's whole coin balance, not this run's coins.
        ResumePopup.Total.text = SGamePackageSaveNew.GetInstance().player_nuts.ToString();
    }
    public void SetupResumePopup()
    {
        // Each quest's icon is chosen by its type, its description goes through Translation, and
        // its reward text comes from the reward row for the quest's level.
        for (int i = 0; i < ResumeQuest.Length; i++)
        {
            SGamePackageSaveNew.QuestProgress questProgress = SGamePackageSaveNew.GetInstance().questProgress[i];
            int index = questProgress.index;

            // A quest type with no case here leaves the previous icon in place.
            switch (_questData.quests[index].questType)
            {
                case QuestData.QuestType.QT_CHARACTER:
                ResumeQuest[i].QuestIcon.sprite = _questData.characterIcon;
                break;
            case QuestData.QuestType.QT_COMBO:
                ResumeQuest[i].QuestIcon.sprite = _questData.comboIcon;
                break;
            case QuestData.QuestType.QT_COINS:
                ResumeQuest[i].QuestIcon.sprite = _questData.coinsIcon;
                break;
            case QuestData.QuestType.QT_TURN:
                ResumeQuest[i].QuestIcon.sprite = _questData.turnIcon;
                break;
            case QuestData.QuestType.QT_POSE:
                ResumeQuest[i].QuestIcon.sprite = _questData.poseIcon;
                break;
            case QuestData.QuestType.QT_DISTANCE:
                ResumeQuest[i].QuestIcon.sprite = _questData.runIcon;
                break;
            }
            string description = _questData.quests[index].description;
            Translation.GetInstance().getString(ResumeQuest[i].Description, description);
            QuestData.QuestInfo qi = _questData.quests[questProgress.index];
            ResumeQuest[i].Reward.text = _questData.rewards[qi.questLevel].coinsReward.ToString();
        }
    }
    /// <summary>
    /// Walks quest slots from index down to 0 and starts the removal animation for the first one
    /// whose achievement check passes; only that one is handled per call. If none pass, the buttons
    /// are enabled at once. For example, starting at 2 with only slot 0 complete runs 2, then 1,
    /// then 0 and plays ScoreRemoveQuest0.
    /// </summary>
    public void CheckQuests(int index) {
        // The reward flags are cleared on every call, including each recursive one.
        questRewarded[0] = false;
        questRewarded[1] = false;
        questRewarded[2] = false;

        SGamePackageSaveNew.QuestProgress qpTmp = SGamePackageSaveNew.GetInstance().questProgress[index];
        int idxTmp = qpTmp.index;
        string sAchTmp = "Quest" + idxTmp.ToString();
        // Achievement names are built as "Quest" plus the quest's data index, so slot 1 holding
        // quest 7 is checked as "Quest7".
        if (Achieve.GetInstance().checkAchievement(sAchTmp)) {
            RemoveQuestAnimation(index);
        } else {
            if (index > 0) {
                CheckQuests(index - 1);
            } else {
                changeButtons(1);
            }
        }
    }

    public void changeButtons(int enable) {
        for (int i = 0; i < buttons.Length; i++) {
            // Any value other than 1 disables the buttons.
            buttons[i].interactable = enable == 1 ? true : false;
        }
    }
    /// <summary>
    /// Drops the quest in the given slot from the save data, saves, and rebuilds the quest list and
    /// notification so the screen matches the new slots.
    /// </summary>
    public void RemoveQuest(int index)
    {
        SGamePackageSaveNew.GetInstance().RemoveQuest(index);
        SSaveLoad.save();
        SetupResumePopup();
        SetupNotification();
    }

    /// <summary>
    /// Index values outside 0 to 2 play no animation but still reset the button countdown.
    /// </summary>
    public void RemoveQuestAnimation(int i) {
        timeActivateButtons = 3.0f;
        
        switch (i) {
        case 0:
            animator.Play("ScoreRemoveQuest0");
            break;
        case 1:
            animator.Play("ScoreRemoveQuest1");
            break;
        case 2:
            animator.Play("ScoreRemoveQuest2");
            break;
        }
    }

    /// <summary>
    /// Pays slot 0's reward into both the saved balance and the displayed run total, saves, and
    /// pulses both texts. The payout is computed from the same quest level lookup used by
    /// SetupResumePopup.
    /// </summary>
    public void RewardQuest0() {
        SGamePackageSaveNew.QuestProgress questProgress = SGamePackageSaveNew.GetInstance().questProgress[0];
        QuestData.QuestInfo qi                          = _questData.quests[questProgress.index];
        QuestData.RewardInfo ri                         = _questData.rewards[qi.questLevel];
        SGamePackageSaveNew.GetInstance().player_nuts  += ri.coinsReward;
        run                                            += ri.coinsReward;
        ResumePopup.Run.text                            = run.ToString();
        ResumePopup.Total.text                          = SGamePackageSaveNew.GetInstance().player_nuts.ToString();

        SSaveLoad.save();

        // Marks slot 0 as paid so RewardPendingQuest skips it.
        questRewarded[0] = true;
        
        // Both texts grow by 1.3 over 0.05 seconds; ScaleByEnd snaps them back to scale 1 and
        // plays the sound.
        iTween.ScaleBy(ResumePopup.Total.gameObject, iTween.Hash("amount", new Vector3(1.3f,1.3f,1f),
                                                                 "time", 0.05f,
                                                                 "oncomplete", "ScaleByEnd",
                                                                 "oncompletetarget", gameObject,
                                                                 "ignoretimescale", true
                                                                ));
        iTween.ScaleBy(ResumePopup.Run.gameObject,   iTween.Hash("amount", new Vector3(1.3f,1.3f,1f),
                                                                 "time", 0.05f,
                                                                 "oncomplete", "ScaleByEnd",
                                                                 "oncompletetarget", gameObject,
                                                                 "ignoretimescale", true
                                                                ));
    }

    /// <summary>
    /// Same as RewardQuest0 for slot 1.
    /// </summary>
    public void RewardQuest1() {
        SGamePackageSaveNew.QuestProgress questProgress = SGamePackageSaveNew.GetInstance().questProgress[1];
        QuestData.QuestInfo qi                          = _questData.quests[questProgress.index];
        QuestData.RewardInfo ri                         = _questData.rewards[qi.questLevel];
        SGamePackageSaveNew.GetInstance().player_nuts  += ri.coinsReward;
        run                                            += ri.coinsReward;
        ResumePopup.Run.text                            = run.ToString();
        ResumePopup.Total.text                          = SGamePackageSaveNew.GetInstance().player_nuts.ToString();

        questRewarded[1] = true;

        SSaveLoad.save();

        
        iTween.ScaleBy(ResumePopup.Total.gameObject, iTween.Hash("amount", new Vector3(1.3f,1.3f,1f),
                                                                 "time", 0.05f,
                                                                 "oncomplete", "ScaleByEnd",
                                                                 "oncompletetarget", gameObject,
                                                                 "ignoretimescale", true
                                                                ));
        iTween.ScaleBy(ResumePopup.Run.gameObject,   iTween.Hash("amount", new Vector3(1.3f,1.3f,1f),
                                                                 "time", 0.05f,
                                                                 "oncomplete", "ScaleByEnd",
                                                                 "oncompletetarget", gameObject,
                                                                 "ignoretimescale",true
                                                                ));
    }
    /// <summary>
    /// Same as RewardQuest0 for slot 2.
    /// </summary>
    public void RewardQuest2() {
        SGamePackageSaveNew.QuestProgress questProgress = SGamePackageSaveNew.GetInstance().questProgress[2];
        QuestData.QuestInfo qi                          = _questData.quests[questProgress.index];
        QuestData.RewardInfo ri                         = _questData.rewards[qi.questLevel];
        SGamePackageSaveNew.GetInstance().player_nuts  += ri.coinsReward;
        run                                            += ri.coinsReward;
        ResumePopup.Run.text                            = run.ToString();
        ResumePopup.Total.text                          = SGamePackageSaveNew.GetInstance().player_nuts.ToString();

        questRewarded[2] = true;

        SSaveLoad.save();
        

        iTween.ScaleBy(ResumePopup.Total.gameObject, iTween.Hash("amount", new Vector3(1.3f,1.3f,1f),
                                                                 "time", 0.05f,
                                                                 "oncomplete", "ScaleByEnd",
                                                                 "oncompletetarget", gameObject,
                                                                 "ignoretimescale", true
                                                                ));
        iTween.ScaleBy(ResumePopup.Run.gameObject,   iTween.Hash("amount", new Vector3(1.3f,1.3f,1f),
                                                                 "time", 0.05f,
                                                                 "oncomplete", "ScaleByEnd",
                                                                 "oncompletetarget", gameObject,
                                                                 "ignoretimescale", true
                                                                ));
    }
    /// <summary>
    /// Runs once for each of the two pulse tweens, so the sound plays twice per reward and the
    /// scale reset repeats harmlessly.
    /// </summary>
    void ScaleByEnd()
    {
        SSoundManager.GetInstance().playSoundFX(TypeSound.TS_ACHIEVEMENTS);
        ResumePopup.Total.gameObject.transform.localScale = Vector3.one;
        ResumePopup.Run.gameObject.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Pays every slot whose achievement passes but was not flagged by RewardQuestN, removes that
    /// quest from the save data, and saves once at the end.
    /// </summary>
    public void RewardPendingQuest()
    {
        for (int i = 0; i < 3; ++i)
        {
            
            if (questRewarded[i] == true) {
                continue;
            }
            SGamePackageSaveNew.QuestProgress questProgress = SGamePackageSaveNew.GetInstance().questProgress[i];
            int index = questProgress.index;
            string sAch = "Quest" + index.ToString();
            if (Achieve.GetInstance().checkAchievement(sAch))
            {
                QuestData.QuestInfo qi = _questData.quests[questProgress.index];
                QuestData.RewardInfo ri = _questData.rewards[qi.questLevel];
                SGamePackageSaveNew.GetInstance().player_nuts += ri.coinsReward;
                SGamePackageSaveNew.GetInstance().RemoveQuest(i);
            }
        }
        SSaveLoad.save();
    }
    public void GotoMainMenu()
    {
        // Pending rewards are paid before leaving, so completed quests are not lost with the scene
        // change.
        RewardPendingQuest();
        if (SAdsManager.GetInstance().IsInterstitialLoad())
        {
            // The scene change is deferred: Update sees m_IsInterstitialShow on the next frame and
            // pushes currentScene.
            SAdsManager.GetInstance().ShowInterstitial();
            m_IsInterstitialShow = true;
            currentScene = SceneNames.SN_INTRO;
        }
        else
        {
            SScenesManager.GetInstance().PushScene(SceneNames.SN_INTRO);
        }
    }
    public void GotoLoading()
    {
        // Same flow as GotoMainMenu, targeting the loading scene.
        RewardPendingQuest();
        if (SAdsManager.GetInstance().IsInterstitialLoad())
        {
            SAdsManager.GetInstance().ShowInterstitial();
            m_IsInterstitialShow = true;
            currentScene = SceneNames.SN_LOADING;
        }
        else
        {
            SScenesManager.GetInstance().PushScene(SceneNames.SN_LOADING);
        }
    }
    public void GotoWorkshop()
    {
        // Same flow as GotoMainMenu, targeting the workshop scene.
        RewardPendingQuest();
        if (SAdsManager.GetInstance().IsInterstitialLoad())
        {
            SAdsManager.GetInstance().ShowInterstitial();
            m_IsInterstitialShow = true;
            currentScene = SceneNames.SN_WORKSHOP;
        }
        else
        {
            SScenesManager.GetInstance().PushScene(SceneNames.SN_WORKSHOP);
        }
    }

    // Update is called once per frame
    void Update() {
        if (m_IsInterstitialShow)
        {
            // Cleared before the push so the scene is pushed only once.
            m_IsInterstitialShow = false;
            SScenesManager.GetInstance().PushScene(currentScene);
        }

        // After the countdown reaches zero, the buttons are re-enabled on every frame.
        timeActivateButtons -= Time.deltaTime;
        if (timeActivateButtons <= 0) {
            changeButtons(1);
        }
    }
    /// <summary>
    /// Returns true if the player can afford at least one workshop purchase. Upgrades count only
    /// below their top level, and characters count only while their running flag is false.
    /// </summary>
    public bool ShowNotification()
    {
        int   playerNuts  = SGamePackageSaveNew.GetInstance().player_nuts;
        int   turboLevel  = SGamePackageSaveNew.GetInstance().turboLevel;
        int   bulletLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
        int   startTurboLevel = SGamePackageSaveNew.GetInstance().startTurboLevel;
        int   magnetLevel = SGamePackageSaveNew.GetInstance().magnetLevel;
        bool  ellySelect  = SGamePackageSaveNew.GetInstance().runningElly;
        bool  patoSelect  = SGamePackageSaveNew.GetInstance().runningPato;
        
        // The workshop data asset is loaded on each call, and its level arrays are indexed by
        // current level + 1.
        WorkshopData WD   = Resources.Load("ui/workshop", typeof(WorkshopData)) as WorkshopData;
        // Short-circuit keeps the index in range: turbo level 3 checks TurboLevels[4] against the
        // balance, and level 4 stops before reading index 5. Bullet time tops out at 2 instead of
        // 4.
        bool enableTurbo      = turboLevel < 4 && WD.TurboLevels[turboLevel + 1].PanelBuyNuts <= playerNuts;
        bool enableBullet     = bulletLevel < 2 && WD.BulletTimeLevels[bulletLevel + 1].PanelBuyNuts <= playerNuts;
        bool enableStartTurbo = startTurboLevel < 4 && WD.StartTurboLevels[startTurboLevel + 1].PanelBuyNuts <= playerNuts;
        bool enableMagnet     = magnetLevel < 4 && WD.MagnetLevels[magnetLevel + 1].PanelBuyNuts <= playerNuts;
        bool enableElly       = WD.EllyData.PanelBuyNuts <= playerNuts && !ellySelect;
        bool enablePato       = WD.PatoData.PanelBuyNuts <= playerNuts && !patoSelect;

        return  enableBullet     ||
                enableElly       ||
                enableMagnet     ||
                enablePato       ||
                enableStartTurbo ||
                enableTurbo      ;
    }
    /// <summary>
    /// Shows or hides the notification object to match ShowNotification.
    /// </summary>
    public void SetupNotification()
    {
        bool show = ShowNotification();
        notification.SetActive(show);
    }
}
