/*
 * Drives the in-run HUD. It shows the meters and nuts counters, feeds distance deltas into the
 * achievement counters, and on setting Total stores the run total and adds it to the saved nuts
 * balance. Start watches the three saved quest slots (questProgress 0 to 2); any slot not yet
 * achieved is polled every two seconds until its "Quest"+index achievement is found, and then the
 * in-game quest popup opens once. It also fills the resume list of quest icons, descriptions and
 * coin rewards from _questData, configures the reward popup buttons, and pulses a hand hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameVariables : MonoBehaviour{
	[System.Serializable]
	public struct ScoreQuest{
		public Image QuestIcon;
		public Text Description;
		public Text Reward;
	};
	
	[System.Serializable]
	public struct _HUDPoints{
		public Text Meters;
		public Text Nuts;
		public Text Total;
	};

	[System.Serializable]
	public struct _InGameQuest{
		public GameObject Popup;
		public Image QuestImg;
		public Text Description;
	};

	/// <summary>
	/// Backing value for Nuts; the HUD text is updated alongside it in the setter.
	/// </summary>
	int _current_nuts;
	int _current_total;
	
	[SerializeField] private _HUDPoints HUDPoints;
	/// <summary>
	/// Meters value from the previous set, kept only to work out how far the counter moved since
	/// then.
	/// </summary>
	private int prev_meters;
	public QuestData _questData;
	[SerializeField] private _InGameQuest InGameQuest;
	/// <summary>
	/// One entry per quest slot; SetupResumePopup reads questProgress[i] for every entry, so
	/// questProgress needs at least this many slots.
	/// </summary>
	[SerializeField] private ScoreQuest[] ResumeQuest = new ScoreQuest[3];

    public Button nutButton;
    public Button videoButton;
    public Image handImage;

    public int Meters{
		get{
			// Reads the number back from the HUD text rather than from a field, so int.Parse
			// throws if that text is not a plain integer.
			return int.Parse(HUDPoints.Meters.text);
		}
		set{
			if(value < 0){
				value = 0;
			}
			HUDPoints.Meters.text = value.ToString();
			// Only the change since the last set is reported. Setting 120 and then 150 adds 30 to
			// "distance", and a smaller value passes a negative delta.
			Achieve.GetInstance().incrementCounter("distance", (value - prev_meters) );
			prev_meters = value;
		}
	}
	
	public int Total{
		set{
			if(value < 0){
				value = 0;
			}
			// Each set both stores the value as the run total and adds it to the saved nuts
			// balance, then saves. Setting it twice adds twice; Start's zero adds nothing but
			// still saves.
			permanentVariables.GetInstance().total = value;
			
			SGamePackageSaveNew.GetInstance().player_nuts += value;
			SSaveLoad.save();
		}
	}
	
	public int Nuts{
		private get{
			return _current_nuts;
		}
		set{
			_current_nuts = value;
			HUDPoints.Nuts.text = value.ToString();
			// Pulses the label to 1.1 times its scale over 0.05 s regardless of time scale;
			// ScaleByEnd then snaps it back.
			iTween.ScaleBy( this.HUDPoints.Nuts.gameObject, iTween.Hash("amount", new Vector3(1.1f,1.1f,1f), "time", .05f, "oncomplete", "ScaleByEnd", "oncompletetarget", base.gameObject, "ignoretimescale", true));
		}
		
	}

	void ScaleByEnd(){
		// Resets to exactly one rather than scaling back down, so repeated pulses cannot
		// accumulate drift.
		this.HUDPoints.Nuts.gameObject.transform.localScale = Vector3.one;
	}
	
	void Start () {
		Nuts = 0;
		Meters = 0;
		Total = 0;
        handImage.gameObject.SetActive(false);

        // A slot already achieved when the run starts never gets polled, so only quests completed
        // during this run open the popup. The start delays of 2, 2.5 and 3 s stagger the three
        // checks.
        SGamePackageSaveNew.QuestProgress p = SGamePackageSaveNew.GetInstance().questProgress[0];
        int index_q = p.index;
        string achievementName = "Quest" + index_q.ToString();
        bool quest_resolved = Achieve.GetInstance().checkAchievement(achievementName);
        if(!quest_resolved)
            InvokeRepeating("CheckInGameQuest0", 2.0f, 2f);

        p = SGamePackageSaveNew.GetInstance().questProgress[1];
        index_q = p.index;
        achievementName = "Quest" + index_q.ToString();
        quest_resolved = Achieve.GetInstance().checkAchievement(achievementName);
        if (!quest_resolved)
            InvokeRepeating("CheckInGameQuest1", 2.5f, 2f);

        p = SGamePackageSaveNew.GetInstance().questProgress[2];
        index_q = p.index;
        achievementName = "Quest" + index_q.ToString();
        quest_resolved = Achieve.GetInstance().checkAchievement(achievementName);
        if (!quest_resolved)
            InvokeRepeating("CheckInGameQuest2", 3.0f, 2f);

        // Done once at Start; the resume list is not refreshed later in the run.
        SetupResumePopup();
    }

    public void SetupInGameQuest(int i)
    {
        SSoundManager.GetInstance().playSoundFX(TypeSound.TS_ACHIEVEMENTS);

        SGamePackageSaveNew.QuestProgress p = SGamePackageSaveNew.GetInstance().questProgress[i];
        int index_q = p.index;
        // The quest description is a translation key that getString resolves into the popup text.
        string description = _questData.quests[index_q].description;
        Translation.GetInstance().getString(InGameQuest.Description, description);
        InGameQuest.Popup.GetComponent<UIQuestInGame>().openInGameQuest();
    }

    public void CheckInGameQuest0()
    {
        SGamePackageSaveNew.QuestProgress p = SGamePackageSaveNew.GetInstance().questProgress[0];
        int index_q = p.index;
        string achievementName = "Quest" + index_q.ToString();
        bool quest_resolved = Achieve.GetInstance().checkAchievement(achievementName);
        if (quest_resolved)
        {
            SetupInGameQuest(0);
            CancelInvoke("CheckInGameQuest0");
        }
    }

    public void CheckInGameQuest1()
    {
        SGamePackageSaveNew.QuestProgress p = SGamePackageSaveNew.GetInstance().questProgress[1];
        int index_q = p.index;
        string achievementName = "Quest" + index_q.ToString();
        bool quest_resolved = Achieve.GetInstance().checkAchievement(achievementName);
        if (quest_resolved)
        {
            SetupInGameQuest(1);
            CancelInvoke("CheckInGameQuest1");
        }
    }

    public void CheckInGameQuest2()
    {
        SGamePackageSaveNew.QuestProgress p = SGamePackageSaveNew.GetInstance().questProgress[2];
        int index_q = p.index;
        string achievementName = "Quest" + index_q.ToString();
        bool quest_resolved = Achieve.GetInstance().checkAchievement(achievementName);
        if (quest_resolved)
        {
            SetupInGameQuest(2);
            CancelInvoke("CheckInGameQuest2");
        }
    }

    public void SetupRewardPopup(){
        // tvOS is treated like a bought game, so the video button is hidden there. Otherwise it is
        // shown but clickable only while a rewarded video is loaded.
        bool buy = SGamePackageSaveNew.GetInstance().gameBought || Application.platform == RuntimePlatform.tvOS;
        bool video_rewarded = SGamePackageSaveNew.GetInstance().player_nuts < 300;
        if (buy)
            {
                videoButton.gameObject.SetActive(false);
            }
            else if (SAdsManager.GetInstance().IsVideoRewardLoaded())
            {
                videoButton.interactable = true;
            }
            else
            {
                videoButton.interactable = false;
            }

        // The nut button is clickable only when the saved balance is at least 300.
        nutButton.interactable = !video_rewarded;
	}

    public void SetupResumePopup()
    {
        for (int i = 0; i < ResumeQuest.Length; i++)
        {
            SGamePackageSaveNew.QuestProgress p = SGamePackageSaveNew.GetInstance().questProgress[i];
            int index_q = p.index;

            // A quest type not listed below leaves the icon sprite as it was.
            switch (_questData.quests[index_q].questType)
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

            string description = _questData.quests[index_q].description;
            Translation.GetInstance().getString(ResumeQuest[i].Description, description);

            QuestData.QuestInfo qInfo = _questData.quests[p.index];
            // The coin reward shown comes from the reward table row chosen by the quest's level.
            ResumeQuest[i].Reward.text = _questData.rewards[qInfo.questLevel].coinsReward.ToString();
        }
    }

    public void handTap(bool enable)
    {
        handImage.gameObject.SetActive(enable);
        if (enable)
        {
            // Alpha runs 1 to 0 and back every 0.15 s until the tween is stopped, unaffected by
            // pause time scale.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.15f, "looptype", iTween.LoopType.pingPong, "onupdatetarget", gameObject, "onupdate", "changeColor", "ignoretimescale", true));
        }
    }

    private void changeColor(float value)
    {
        // Only alpha changes; the RGB channels are copied from the current colour.
        Color c = new Color(handImage.color.r, handImage.color.g, handImage.color.b, value);
        handImage.color = c;
    }
}
