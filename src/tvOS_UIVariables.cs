/*
 * Drives the main menu's popups: an options popup whose volume sliders are kept in step with the
 * save data and the sound manager, a language popup, a list of active quests, and an alert that
 * shows when any workshop purchase is affordable. Start fills all of these once. The language
 * handlers and quest removal call SetupQuest again, so the quest rows are redrawn with fresh text
 * and data. Quest removal runs in three steps: a confirmation message box, an animation on
 * UIAnimatorCtr, then RemoveQuest. The focus methods move the EventSystem selection so remote
 * navigation lands on each screen's exit button.
 */
using UnityEngine;
using UnityEngine.UI;

public class tvOS_UIVariables : MonoBehaviour
{
    [SerializeField]
    private _OptionPopup OptionPopup;

    [SerializeField]
    private ToggleGroup LanguagePopup;

    [Space(10)]
    [Header("QuestPopup")]
	public QuestData _questData;

	/// <summary>
	/// One UI row per quest slot. SetupQuest reads questProgress at the same index, so the save
	/// data must hold at least this many entries.
	/// </summary>
	[SerializeField]
	private QuestUIData[] Quests = new QuestUIData[3];

    [Header("Navigation")]
    [SerializeField]
    private UnityEngine.EventSystems.EventSystem evenSystem;

    [SerializeField]
    private GameObject TapButton;

    [SerializeField]
    private GameObject exitQuestButton;

    [SerializeField]
    private GameObject exitOptionButton;

    [Header("Notification Icon")]

    [SerializeField]
    public GameObject notificationPanel;


    [SerializeField]
    public GameObject notificationIcon;

    [SerializeField]
    public GameObject notificationPocoyo;

    /// <summary>
    /// Starts false and is flipped on each togglePocoyoNotification call, so it only tracks state
    /// if every open and close goes through that method.
    /// </summary>
    private bool isPlayerOpen;

	/// <summary>
	/// Holds the slot chosen in AskRemoveQuest until the message box answers. It stays -1 until
	/// then, and RemoveQuestYes ignores any value outside 0 to 2.
	/// </summary>
	private int questNumber = -1;

	[System.Serializable]
	public struct QuestUIData
	{
		public Image 	icon;
		public Text 	description;
		public Text		nuts;
		public Button 	trash;
	}

    [System.Serializable]
    public struct _OptionPopup
    {
        public Slider sfxVolumen;
        public Slider musicVolumen;
    }

    // Setup Options
    public void SetupOptionPopup()
    {
        // Saved volumes are pushed to both the sliders and the sound manager, so the UI and the
        // audio start out matching.
        float sfx   = SGamePackageSaveNew.GetInstance().sfxVolumen;
        float music = SGamePackageSaveNew.GetInstance().musicVolumen;

        OptionPopup.sfxVolumen.value = sfx;
        SSoundManager.GetInstance().setVolumeFX(sfx);

        OptionPopup.musicVolumen.value = music;
        SSoundManager.GetInstance().setVolumeMusic(music);
    }

    //----------

    public void SetSFXVolumen ()
    {
        // Slider change handler. It sends the value to the sound manager and stores it on the save
        // object; it does not call SSaveLoad.save itself.
        float sfx = OptionPopup.sfxVolumen.value;
        SSoundManager.GetInstance().setVolumeFX(sfx);
        SGamePackageSaveNew.GetInstance().sfxVolumen = sfx; 
    }

    public void SetMusicVolumen ()
    {
        float music = OptionPopup.musicVolumen.value;
        SSoundManager.GetInstance().setVolumeMusic(music);
        SGamePackageSaveNew.GetInstance().musicVolumen = music;
    }

    //-------------

    // Setup Lenguage
       public void SetupLanguagePopup()
	{
	    string language = Translation.GetInstance().getSystemLanguage();

        // Finds the toggle by GameObject name, so each language toggle must be named exactly as
        // getSystemLanguage returns. If no object matches, nothing is selected.
        GameObject toggleLanguage = GameObject.Find(language);

        if (toggleLanguage)
		{
            // Persistent listener 1 is switched off while isOn is set, so the initial selection
            // does not run it. Afterwards it is set to RuntimeOnly, whatever state it had before.
            toggleLanguage.GetComponent<Toggle>().onValueChanged.SetPersistentListenerState(1, UnityEngine.Events.UnityEventCallState.Off);
            toggleLanguage.GetComponent<Toggle>().isOn = true;
            toggleLanguage.GetComponent<Toggle>().onValueChanged.SetPersistentListenerState(1, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
        }
	}

    public void onLanguagePress(int toggleId)
    {
        // Stores the toggle id as the language, saves, and retranslates this object's hierarchy.
        // SetupQuest then runs again because quest descriptions are translated strings.
        SGamePackageSaveNew.GetInstance().language = toggleId;

        SSaveLoad.save();

        Translation.GetInstance().resetLanguage(gameObject);

        SetupQuest();
    }

    public void toggleLanguage(bool value)
    {
        // Maps the toggle's state to a language: on selects English, off selects Spanish.
        int toggleId = (int)Languages.TID_SPANISH;
        if (value)
            toggleId = (int)Languages.TID_ENGLISH;
        else
            toggleId = (int)Languages.TID_SPANISH;

        SGamePackageSaveNew.GetInstance().language = toggleId;

        SSaveLoad.save();

        Translation.GetInstance().resetLanguage(gameObject);

        SetupQuest();
    }

    //-------------


	// Setup Quest
    public void SetupQuest()
	{
		for (int i = 0; i < Quests.Length; i++) 
		{
			SGamePackageSaveNew.QuestProgress progress = SGamePackageSaveNew.GetInstance().questProgress[i];

			int index = progress.index;
            // The discard button unlocks once more than 72 hours have passed since the quest's
            // stored start time. For example, a quest started 80 hours ago can be discarded; one
            // started 70 hours ago cannot. startTime must be a string DateTime.Parse accepts.
            Quests[i].trash.interactable = (System.DateTime.Now - System.DateTime.Parse(progress.startTime)).TotalHours > 72.0;

			// The icon depends on the quest type. A type with no case here keeps whatever sprite
			// the row already had.
			switch(_questData.quests[index].questType)
			{
			case QuestData.QuestType.QT_CHARACTER:
				{
					Quests[i].icon.sprite = _questData.characterIcon;
				}break;
			case QuestData.QuestType.QT_COMBO:
				{
					Quests[i].icon.sprite = _questData.comboIcon;
				}break;
			case QuestData.QuestType.QT_COINS:
				{
					Quests[i].icon.sprite = _questData.coinsIcon;
				}break;
			case QuestData.QuestType.QT_TURN:
				{
					Quests[i].icon.sprite = _questData.turnIcon;
				}break;
			case QuestData.QuestType.QT_POSE:
				{
					Quests[i].icon.sprite = _questData.poseIcon;
				}break;
			case QuestData.QuestType.QT_DISTANCE:
				{
					Quests[i].icon.sprite = _questData.runIcon;
				}break;
			}

			// Description
			string description = _questData.quests[index].description;
            Translation.GetInstance().getString(Quests[i].description, description);

			// Nuts
			int questLevel = _questData.quests[index].questLevel;
            // The reward shown is looked up by quest level in the rewards table, not stored on the
            // quest itself.
            Quests[i].nuts.text = _questData.rewards[questLevel].coinsReward.ToString();
		}
	}

	public void AskRemoveQuest(int QuestNumber)
	{
		questNumber = QuestNumber;

		// The price shown is the reward entry's coinsBuy, found through the quest's level.
		int index = SGamePackageSaveNew.GetInstance ().questProgress [QuestNumber].index;
		int questLevel = _questData.quests[index].questLevel;
		int nuts = _questData.rewards[questLevel].coinsBuy;

		UIMessageBox messageBox = GameObject.Find ("UI/Canvas/MessageBox").GetComponent<UIMessageBox>();
		// The quest is not removed here. RemoveQuestYes only starts the matching removal animation
		// on UIAnimatorCtr.
		messageBox.showYesNo ("Remove Quest?", string.Format("Do you want to remove this quest for {0} eggs?", nuts), RemoveQuestYes, RemoveQuestNo, "Ok", "Cancel");
	}

	private void RemoveQuestYes()
	{
		UIAnimatorCtr o_UIAnimatorCtr = gameObject.GetComponent<UIAnimatorCtr>();

		switch(questNumber)
		{
		case 0:	o_UIAnimatorCtr.removeQuest0();	break;
		case 1:	o_UIAnimatorCtr.removeQuest1();	break;
		case 2:	o_UIAnimatorCtr.removeQuest2();	break;
		}
	}

	private void RemoveQuestNo()
	{

	}

	public void RemoveQuest(int QuestNumber)
	{
		// Removes the quest from the save data, then redraws every row, since the remaining slots
		// may now hold different quests.
		SGamePackageSaveNew.GetInstance ().RemoveQuest (QuestNumber);
		SetupQuest();
	}
    //-------------

    void Start ()
	{
		// Notifications are set up first because SetupNotification may call togglePlayer on
		// UIAnimatorCtr.
		SetupNotification ();
		SetupLanguagePopup ();
		SetupQuest ();
        SetupOptionPopup();
	}

    public void chanegoFocusToOptions ()
    {
        // These methods move the remote's focus to a screen's exit button so directional
        // navigation starts from a known control.
        evenSystem.SetSelectedGameObject(exitOptionButton);
    }


    public void chanegoFocusToQuest()
    {
        evenSystem.SetSelectedGameObject(exitQuestButton);
    }

    public void chanegoFocusToMain()
    {
        evenSystem.SetSelectedGameObject(TapButton);
    }

	public bool ShowNotification ()
	{
	    int player_nuts = SGamePackageSaveNew.GetInstance().player_nuts;
	    Debug.Log("Current_nuts = " + player_nuts);
        
	    int turboLevel = SGamePackageSaveNew.GetInstance().turboLevel;
	    int slowLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
	    int startTurboLevel = SGamePackageSaveNew.GetInstance().startTurboLevel;
	    int magnetLevel = SGamePackageSaveNew.GetInstance().magnetLevel;
	    bool runningElly = SGamePackageSaveNew.GetInstance().runningElly;
	    bool runningPato = SGamePackageSaveNew.GetInstance().runningPato;

	    // The workshop asset is loaded from Resources on every call.
	    WorkshopData workshopData = Resources.Load("ui/workshop", typeof(WorkshopData)) as WorkshopData;

	    // An upgrade counts as available when it is below its top level and the next level's price
	    // fits the balance. For example, turboLevel 1 with 500 nuts checks
	    // TurboLevels[2].PanelBuyNuts <= 500. Bullet time tops out at 2, the others at 4.
	    bool isTurboAvailable = turboLevel < 4 && workshopData.TurboLevels[turboLevel + 1].PanelBuyNuts <= player_nuts;
	    bool isSlowAvailable = slowLevel < 2 && workshopData.BulletTimeLevels[slowLevel + 1].PanelBuyNuts <= player_nuts;
	    bool isStartAvailable = startTurboLevel < 4 && workshopData.StartTurboLevels[startTurboLevel + 1].PanelBuyNuts <= player_nuts;
	    bool isMagnetAvailable = magnetLevel < 4 && workshopData.MagnetLevels[magnetLevel + 1].PanelBuyNuts <= player_nuts;
	    // A character counts only while it is not already owned and its price fits the balance.
	    bool isEllyAvailable = workshopData.EllyData.PanelBuyNuts <= player_nuts && runningElly == false;
	    bool isPatoAvailable = workshopData.PatoData.PanelBuyNuts <= player_nuts && runningPato == false;

	    return isSlowAvailable || isEllyAvailable || isMagnetAvailable || isPatoAvailable || isStartAvailable || isTurboAvailable;
	}

	public void SetupNotification ()
	{
		bool isAvailable = ShowNotification ();
		notificationPanel.SetActive (isAvailable);
		notificationIcon.SetActive (isAvailable);
        // The extra notification always starts hidden; only togglePocoyoNotification shows it.
        notificationPocoyo.SetActive(false);

        if (isAvailable) 
		{
			UIAnimatorCtr o_UIAnimatorCtr = GetComponent<UIAnimatorCtr>();
			// When something is affordable, the player panel is also toggled through
			// UIAnimatorCtr.
			o_UIAnimatorCtr.togglePlayer();
        }
    }

    public void togglePocoyoNotification ()
    {

        // Shown only when something is affordable and the flag says the player is closed.
        isPlayerOpen = !isPlayerOpen;
        bool isAvailable = ShowNotification ();

		notificationPocoyo.SetActive (isAvailable && !isPlayerOpen);
    }
}
