/*
 * Runs the main menu's settings and quest panels. Start fills the notification, language toggle,
 * translated texts, quest list and volume sliders from the saved package. Slider and button
 * handlers write volume and language choices back to the save data and sound manager. Quest
 * removal starts at AskRemoveQuest, which stores the slot, shows a yes/no box, and on yes asks
 * UIAnimatorCtr to play the slot's removal. Update shows the chest notice once the opening chest's
 * start time has passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIVariables : MonoBehaviour
{
    [Serializable]
    public struct _OptionPopup
    {
        public Slider sfxVolumen;
        public Slider musicVolumen;
    }

    [Serializable]
    public struct QuestUIData
    {
        public Image    icon;
        public Text     description;
        public Text     nuts;
        public Button   trash;
    }

    [SerializeField]
    _OptionPopup OptionPopup;

    [SerializeField]
    ToggleGroup LanguagePopup;

    [SerializeField] GameObject esButton;
    [SerializeField] GameObject enButton;

    [Space(10)]
    [Header("QuestPopup")]

    public QuestData _questData;
    /// <summary>
    /// One entry per quest slot; index i pairs with questProgress[i] in the save data.
    /// </summary>
    [SerializeField] QuestUIData[] Quests = new QuestUIData[3];

    [SerializeField] public GameObject notificationPanel;
    [SerializeField] public GameObject notificationIcon;
    [SerializeField] public GameObject notificationPocoyo;

    public GameObject ChestNotification;

    /// <summary>
    /// Slot chosen in AskRemoveQuest and read by RemoveQuestYes; -1 until a removal has been asked.
    /// </summary>
    private int questNumber = -1;

    /// <summary>
    /// Applies the saved volumes to both the sliders and the sound manager.
    /// </summary>
    public void SetupOptionPopup()
    {
        float sfxVol   = SGamePackageSaveNew.GetInstance().sfxVolumen;
        float musicVol = SGamePackageSaveNew.GetInstance().musicVolumen;

        OptionPopup.sfxVolumen.value  = sfxVol;
        SSoundManager.GetInstance().setVolumeFX(sfxVol);

        OptionPopup.musicVolumen.value = musicVol;
        SSoundManager.GetInstance().setVolumeMusic(musicVol);
    }
    /// <summary>
    /// Updates the sound and the save data but does not save to storage itself.
    /// </summary>
    public void SetSFXVolumen()
    {
        float vol = OptionPopup.sfxVolumen.value;
        SSoundManager.GetInstance().setVolumeFX(vol);
        SGamePackageSaveNew.GetInstance().sfxVolumen = vol;
    }
    public void SetMusicVolumen()
    {
        float vol = OptionPopup.musicVolumen.value;
        SSoundManager.GetInstance().setVolumeMusic(vol);
        SGamePackageSaveNew.GetInstance().musicVolumen = vol;
    }
    public void TermAndCondition()
    {
        Application.OpenURL("http://www.kidsbrand.example/en/term-use");
    }
    public void PrivacyPolicy()
    {
        Application.OpenURL("http://www.kidsbrand.example/en/privacy-policy");
    }
    public void MoerApps()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("https://itunes.apple.com/es/artist/example-studio/id000000000?mt=8");
        }
        else if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
        }
    }
    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/Example-Apps-000000000000000");
    }
    public void Twitter()
    {
        Application.OpenURL("https://twitter.com/Example_apps");
    }
    public void PocoyoWeb()
    {
        Application.OpenURL("http://www.kidsbrand.example/apps");
    }

    public void SetupLanguagePopup()
    {

        String systemLang = Translation.GetInstance().getSystemLanguage();

        // The toggle is found by a GameObject whose name equals the system language string; if
        // none matches, nothing changes.
        GameObject languageToggle = GameObject.Find(systemLang);
        if (languageToggle)
        {
            // Listener 1 is turned off while isOn is set so that selecting the toggle here does
            // not fire it, then restored to RuntimeOnly.
            languageToggle.GetComponent<Toggle>().onValueChanged.SetPersistentListenerState(1, UnityEngine.Events.UnityEventCallState.Off);
            languageToggle.GetComponent<Toggle>().isOn = true;
            languageToggle.GetComponent<Toggle>().onValueChanged.SetPersistentListenerState(1, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
        }
    }
    public void onLanguagePress(int toggleId)
    {
    }

    public void SetupLanguageButtons()
    {
        // Re-applies translations under this object, then refreshes the quest texts, which
        // Translation fills separately.
        Translation.GetInstance().resetLanguage(this.gameObject);
        SetupQuest(); //ActualizaFrases en interfaz de misiones

    }

    /// <summary>
    /// Flips the saved language between 1 and 2, saves, and reapplies texts. A value of 0 or below
    /// is treated as 2 and so becomes 1; values other than 1 and 2 above 0 are saved unchanged.
    /// </summary>
    public void toggleLanguage() {
        int actualLanguage = SGamePackageSaveNew.GetInstance().language;
        if (actualLanguage <= 0) {
            actualLanguage = 2; // English
        }
        if (actualLanguage == 2) {
            actualLanguage = 1;
        } else if (actualLanguage == 1) {
            actualLanguage = 2;
        }
        SGamePackageSaveNew.GetInstance().language = actualLanguage;
        SSaveLoad.save();
        SetupLanguageButtons();
    }

    public void SetupQuest()
    {
        for (int i = 0; i < Quests.Length; i++)
        {
            SGamePackageSaveNew.QuestProgress questProgress = SGamePackageSaveNew.GetInstance().questProgress[i];
            int index = questProgress.index;

            // The trash button appears only when more than 72 hours have passed since the quest's
            // saved start time, which is parsed with DateTime.Parse.
            Quests[i].trash.gameObject.SetActive(( System.DateTime.Now - DateTime.Parse(questProgress.startTime) ).TotalHours > 72.0f);

            // A quest type with no case here leaves the previous icon in place.
            switch (_questData.quests[index].questType)
            {
            case QuestData.QuestType.QT_CHARACTER:
                Quests[i].icon.sprite = _questData.characterIcon;
                break;
            case QuestData.QuestType.QT_COMBO:
                Quests[i].icon.sprite = _questData.comboIcon;
                break;
            case QuestData.QuestType.QT_COINS:
                Quests[i].icon.sprite = _questData.coinsIcon;
                break;
            case QuestData.QuestType.QT_TURN:
                Quests[i].icon.sprite = _questData.turnIcon;
                break;
            case QuestData.QuestType.QT_POSE:
                Quests[i].icon.sprite = _questData.poseIcon;
                break;
            case QuestData.QuestType.QT_DISTANCE:
                Quests[i].icon.sprite = _questData.runIcon;
                break;
            }

            string description = _questData.quests[index].description;
            Translation.GetInstance().getString(Quests[i].description, description); //ActualizaFrases
            int questLevel = _questData.quests[index].questLevel;
            // The nuts text shows the reward for the quest's level, not the removal cost.
            Quests[i].nuts.text = _questData.rewards[questLevel].coinsReward.ToString();
        }
    }
    /// <summary>
    /// Stores the slot for RemoveQuestYes and asks the player to confirm, quoting the coinsBuy
    /// price for the quest's level.
    /// </summary>
    public void AskRemoveQuest(int QuestNumber)
    {
        questNumber = QuestNumber;
        int index = SGamePackageSaveNew.GetInstance().questProgress[QuestNumber].index;
        int questLevel = _questData.quests[index].questLevel;

        int coinsBuy = _questData.rewards[questLevel].coinsBuy ;

        // The message box is found by path on each call.
        UIMessageBox msgBox = GameObject.Find("UI/Canvas/MessageBox").GetComponent<UIMessageBox>();
        msgBox.showYesNo("Remove Quest?", 
                         string.Format("Do you want to remove this quest for {0} eggs?", coinsBuy),
                         RemoveQuestYes,RemoveQuestNo,
                         "Ok", "Cancel"
                        );
    }

    /// <summary>
    /// Only starts the slot's removal animation; any other value of questNumber does nothing.
    /// </summary>
    void RemoveQuestYes()
    {
        UIAnimatorCtr rootAnCtr = GetComponent<UIAnimatorCtr>();
        switch (questNumber)
        {
            case 0:
            rootAnCtr.removeQuest0();
            break;
            case 1:
            rootAnCtr.removeQuest1();
            break;

            case 2:
            rootAnCtr.removeQuest2();
            break;
        }
    }

    void RemoveQuestNo() {

    }
    
    /// <summary>
    /// Removes the quest from the save data and redraws the list; unlike the score screen, it does
    /// not save to storage here.
    /// </summary>
    public void RemoveQuest(int QuestNumber)
    {
        SGamePackageSaveNew.GetInstance().RemoveQuest(QuestNumber);
        SetupQuest();
    }
    // Use this for initialization
    void Start()
    {
        SetupNotification();
        SetupLanguagePopup();
        SetupLanguageButtons();
        SetupQuest();
        SetupOptionPopup();
    }
    // Update is called once per frame
    void Update()
    {

        // The start time is parsed from its saved string every frame.
        DateTime chestStartTime = DateTime.Parse(SGamePackageSaveNew.GetInstance().openingChestStartDateTime);
        TimeSpan timeSpan = chestStartTime - System.DateTime.Now;
        double   seconds  = timeSpan.TotalSeconds;
        // The notice shows when a chest is opening (index above -1) and its start time is now or
        // earlier, since seconds = start - now is then 0 or negative.
        ChestNotification.SetActive( (SGamePackageSaveNew.GetInstance().openingChestIndex > -1) && (seconds <= 0) );

    }
    /// <summary>
    /// Same affordability check as on the score screen: true if any upgrade below its top level or
    /// any character whose running flag is false costs no more than the balance.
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

        WorkshopData WD   = Resources.Load("ui/workshop", typeof(WorkshopData)) as WorkshopData;
        // Short-circuit keeps the index in range: a level at the cap (4, or 2 for bullet time)
        // never reads level + 1.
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
    /// The extra notification always starts hidden here; togglePocoyoNotification controls it
    /// later.
    /// </summary>
    public void SetupNotification() {
        bool show = ShowNotification();
        notificationPanel.SetActive(show);
        notificationIcon.SetActive(show);
        notificationPocoyo.SetActive(false);

        if ( show )
        {
            // Opens the player panel through the animator controller when something is affordable.
            GetComponent<UIAnimatorCtr>().togglePlayer();
        }
    }

    /// <summary>
    /// Shows the extra notification only while the player panel is closed and something is
    /// affordable.
    /// </summary>
    public void togglePocoyoNotification( bool isPlayerOpen )
    {
        bool show = ShowNotification();
        notificationPocoyo.SetActive(!isPlayerOpen && show);
    }
}
