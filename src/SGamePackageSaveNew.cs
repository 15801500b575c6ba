/*
 * Holds the player's persistent progress: achievement counts, currency, upgrade levels, options,
 * three active quest slots, and chest and car state, shared through the instance GetInstance
 * returns. Saved data comes back in one of three ways: through the ISerializable constructor,
 * through setSave with an object whose fields are copied by name via reflection, or through
 * setSave with a ready instance. Before writing, pre_save pulls each quest's counter values from
 * Achieve and flattens the dictionaries into parallel key and value lists. After loading,
 * post_load rebuilds any null dictionary from those lists and pushes multi-round quest progress
 * back into Achieve. Quest definitions come from the QuestData resource at ui/quest, which drives
 * achievement setup, quest rotation in RemoveQuest and counter resets in ResetQuest.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/****************************************************************
 * This class is used for all application save on file
 ***************************************************************/
/*! \file SGamePackageSaveNew.cs
    \class SGamePackageSaveNew
    \brief This class is used for all application save on file.
    \param achievementAcquired Integer that save the Achievement type achieved.
*/
[Serializable()]
public class SGamePackageSaveNew : ISerializable
{
    /// <summary>
    /// Shared instance returned by GetInstance and replaced by setSave; setEachVariable writes into
    /// it rather than into this, so it must already be set when that copy runs.
    /// </summary>
    private static SGamePackageSaveNew current = null;

    /// <summary>
    /// One active quest slot: index points into QuestData.quests, startTime is a DateTime.Now
    /// string, and savedValues holds the quest's counter values by counter name, mirrored by the
    /// two parallel lists that pre_save fills and post_load reads when savedValues is null.
    /// </summary>
    [System.Serializable]  public struct QuestProgress {
      public string startTime;
      public int    index; 
      public bool   isRandom;
      public Dictionary<string, float>   savedValues;
      public List<string> questProgressKeys;
      public List<float> questProgressValues;
    };
    // Serializing variables must be public
    public int    version               = 1;


    /// <summary>
    /// Maps each achievement to how many times setAchievement recorded it; pre_save copies it into
    /// the two lists below and post_load rebuilds it from them when it arrives null.
    /// </summary>
    public Dictionary<AchievementManager.AchievementList, int> achievementAcquired;  /*!< Integer that save the Achievement type achieved.*/

    /// <summary>
    /// Parallel to achievementAcquiredValues: entry i of each forms one pair, and post_load pairs
    /// them only up to the shorter list's length.
    /// </summary>
    public List<AchievementManager.AchievementList>    achievementAcquiredKeys;
    public List<int>    achievementAcquiredValues;
    public bool isGameBought;
    public int languageSystem;	
	public int player_nuts = 0;                                                               /*!< Integer that save the total nuts collected.*/
	public int record_distance = 0;                                                           /*!< Integer that save the total Meter collected.*/
    public float sfxVolumen;
    public float musicVolumen;

	public int turboLevel;
	public int bulletTimeLevel;
	public int startTurboLevel;
	public int magnetLevel;

    public bool runningElly;
    public bool runningPato;
    /// <summary>
    /// Exactly three slots; RemoveQuest hard-codes index 2 as the last one.
    /// </summary>
    public QuestProgress[]            questProgress   = new QuestProgress[3];

    /// <summary>
    /// This field and those below it are not read by the ISerializable constructor, which gives
    /// them the same defaults as the public one, and setEachVariable leaves them as they were.
    /// </summary>
    public int   keys;
    public int   keyProbability;
    public int   openingChestIndex;
    public string openingChestStartDateTime;
    public TutorialData.TutorialFlag tutorialState;

    /// <summary>
    /// Seven counters; the array is allocated by this initializer, and both constructors only clear
    /// it to zero.
    /// </summary>
    public int[]   piecesOfCar = new int[7];
    /// <summary>
    /// Car ids kept free of duplicates by addNewCarBought.
    /// </summary>
    public List<int> cars;
    public int   currentCar;

    /*!
     * \fn SGamePackageSaveNew(SerializationInfo info, StreamingContext context)
     * \brief Methodos for get info serialization.
     */
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
    private SGamePackageSaveNew(SerializationInfo info, StreamingContext context)
    {
        // Entries are read by name; a missing name or a value that cannot be converted makes
        // SerializationInfo throw, so these names must match what the stream holds.
        achievementAcquired     = (Dictionary<AchievementManager.AchievementList, int> ) info.GetValue("achievementAcquired", typeof(Dictionary<AchievementManager.AchievementList, int> ));
		player_nuts             = info.GetInt32("player_nuts");
	    languageSystem          = info.GetInt32("languageSystem");
        isGameBought            = info.GetBoolean("isGameBought");
        sfxVolumen              = info.GetSingle("sfxVolumen");
        musicVolumen            = info.GetSingle("musicVolumen");

		record_distance         = info.GetInt32("record_distance");

		turboLevel              = info.GetInt32("turboLevel");
		bulletTimeLevel         = info.GetInt32("bulletTimeLevel");
		startTurboLevel         = info.GetInt32("startTurboLevel");
		magnetLevel             = info.GetInt32("magnetLevel");

        runningElly             = info.GetBoolean("runningElly");
        runningPato             = info.GetBoolean("runningPato");
        questProgress           = (QuestProgress[])info.GetValue("questProgress", typeof(QuestProgress[]));


        // Fresh defaults, as in the public constructor: five keys, chest index -1, a start time of
        // now, and car -1.
        keyProbability          = 0;
        keys                    = 5;
        openingChestIndex       = -1;
        openingChestStartDateTime = DateTime.Now.ToString();
        tutorialState           = TutorialData.TutorialFlag.None;
        for (int i=0; i<piecesOfCar.Length; i++)
            piecesOfCar[i]= 0;
        cars = new List<int>();
        currentCar = -1;
    }

    /*!
    * \fn SGamePackageSaveNew()
    * \brief Methodos for instance.
    */
    public SGamePackageSaveNew()
    {
        achievementAcquired     = new Dictionary<AchievementManager.AchievementList, int >();
        languageSystem          = -1;
        isGameBought            = false;

        // Default volumes: effects at full (1.0), music at half (0.5).
        sfxVolumen              = 1.0f;
        musicVolumen            = 0.5f;

        player_nuts             = 0;
        record_distance         = 0;

        turboLevel              = -1;
        bulletTimeLevel         = -1;
        startTurboLevel         = -1;
        magnetLevel             = -1;

        runningElly             = false;
        runningPato             = false;

        // Fills the three slots with level-1 quests in ascending order: slot 0 searches from quest
        // 0 and each later slot from one past the previous slot's index. Example: if quests 2, 5
        // and 8 are the first of level 1, the slots get 2, 5 and 8.
        for (int i=0; i<questProgress.Length; i++) {
          QuestProgress r = new QuestProgress();
          r.index = GetNextQuest(
                    i == 0 
                    ? 0 
                    : questProgress[i-1].index+1, 
                    1);
          r.isRandom = false;
          r.startTime = DateTime.Now.ToString();
          questProgress[i] = r;
        }
        // Runs only after every slot holds its quest index, because it defines one Achieve
        // achievement per slot from those indices.
        SetupActiveAchievements();

        keyProbability          = 0;
        keys                    = 5;

        openingChestIndex       = -1;
        openingChestStartDateTime = DateTime.Now.ToString();
        tutorialState           = TutorialData.TutorialFlag.None;
        for (int i=0; i<piecesOfCar.Length; i++)
            piecesOfCar[i]= 0;
        cars = new List<int>();
        currentCar = -1;

    }

    /*!
    * \fn GetObjectData(SerializationInfo info, StreamingContext context)
    * \brief serialization.
    */
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        //Nothing here
    }

    /*!
      * \fn GetInstance()
      * \brief Methodos acces for get instance.
      */
    public static SGamePackageSaveNew GetInstance()
    {
        // On the first call this builds the default save and then calls SetupAchiements to declare
        // the pose and character state names in Achieve. Once current is set, whether here or by
        // setSave, no further call here declares them.
        if (current == null)
        {
            current = new SGamePackageSaveNew();
 			current.SetupAchiements();
       }

        return current;
    }

    /*!
      * \fn setSave(object save)
      * \brief Methodos for set info.
      */
    public void setSave(object save)
    {
        // Fields are copied into current, not into this instance; achievement definitions and
        // saved counters are then rebuilt from the copied quest slots.
        setEachVariable(save);

        if (current == null)
            return;
		current.SetupActiveAchievements();
		current.post_load();
    }

    /// <summary>
    /// Adopts the given object itself as the shared instance without copying, so the caller's later
    /// changes to it are seen by every GetInstance caller.
    /// </summary>
    public void setSave(SGamePackageSaveNew save)
    {
        current = save;
		current.SetupActiveAchievements();
		current.post_load();
    }

    /*!
      * \fn void setEachVariable(object save)
      * \brief Methodos for set values instance.
      */
    private void setEachVariable(object save)
    {
        // Public and non-public instance fields of the source are matched against this class's
        // field names. Source fields with other names are skipped, and fields of this class with
        // no match keep their current values. Each cast requires the source field to hold a
        // compatible type (exactly int, bool or float for the value fields), or the copy throws.
        System.Reflection.FieldInfo[] fieldsInfo = save.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | 
                                                                            System.Reflection.BindingFlags.Instance  | 
                                                                            System.Reflection.BindingFlags.Public);
        foreach (System.Reflection.FieldInfo fi in fieldsInfo) 
        {
                 if (fi.Name.CompareTo("achievementAcquired") == 0)
                {
                    current.achievementAcquired = (Dictionary<AchievementManager.AchievementList, int>)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("achievementAcquiredKeys") == 0)
                {
                    current.achievementAcquiredKeys = (List<AchievementManager.AchievementList>)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("achievementAcquiredValues") == 0)
                {
                    current.achievementAcquiredValues = (List<int>)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("languageSystem") == 0)
                {
                    current.languageSystem = (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("isGameBought") == 0)
                {
                    current.isGameBought = (bool)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("sfxVolumen") == 0)
                {
                    current.sfxVolumen = (float)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("musicVolumen") == 0)
                {
                    current.musicVolumen = (float)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("player_nuts") == 0)
                {
                    current.player_nuts = (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("record_distance") == 0)
                {
                    current.record_distance = (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("turboLevel") == 0)
                {
                     current.turboLevel =  (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("bulletTimeLevel") == 0)
                {
                    current.bulletTimeLevel = (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("startTurboLevel") == 0)
                {
                    current.startTurboLevel = (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("magnetLevel") == 0)
                {
                    current.magnetLevel = (int)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("runningElly") == 0)
                {
                    current.runningElly = (bool)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("runningPato") == 0)
                {
                    current.runningPato = (bool)fi.GetValue(save);
                }
                else if (fi.Name.CompareTo("questProgress") == 0)
                {
                    // Elements are also read by field name, so the source's quest struct may be a
                    // different type. index, startTime, isRandom and savedValues are copied, and
                    // the mirror lists where the source has them.
                    // Slot i of the three-slot array is written, so the source must hold at most
                    // three entries.
                    var saveQuestProgres = (System.Collections.IList)fi.GetValue(save);
                    for (int i=0; i<saveQuestProgres.Count; i++) {
                        var p = saveQuestProgres[i];
                        QuestProgress r = new QuestProgress();
                        r.index = (int)(p.GetType().GetField("index").GetValue(p));
                        r.startTime = (string)(p.GetType().GetField("startTime").GetValue(p));
                        // A start time that does not parse, or that parses to DateTime.MinValue,
                        // is replaced by the current time, so the slot's timing restarts from the
                        // moment of loading.
                        if (!DateTime.TryParse(r.startTime, out DateTime start) || start == DateTime.MinValue) {
                          Debug.Log("--------> Conversion of chest times");
                          r.startTime = DateTime.Now.ToString();
                        }
                        r.isRandom = (bool)(p.GetType().GetField("isRandom").GetValue(p));
                        r.savedValues = (Dictionary<string,float>)(p.GetType().GetField("savedValues").GetValue(p));
                        r.questProgressKeys = (List<string>)(p.GetType().GetField("questProgressKeys")?.GetValue(p));
                        r.questProgressValues = (List<float>)(p.GetType().GetField("questProgressValues")?.GetValue(p));
                        current.questProgress[i] = r;
                    }
                }
        }
    }

	public bool gameBought
	{
        get { return isGameBought; }
		set { isGameBought = value; }
	}

	public int language
	{
        get { return languageSystem; }
		set { languageSystem = value; }
	}

    public int car
    {
        get { return currentCar; }
        set { currentCar = value; }
    }

    /// <summary>
    /// Adds a car id only once; buying the same id again leaves the list unchanged.
    /// </summary>
    public void addNewCarBought (int car)
    {
        if (!cars.Contains(car)) {
          cars.Add(car);
        }
    }
    /// <summary>
    /// Returns the stored list itself, so changes the caller makes, including duplicates, go
    /// straight into the save.
    /// </summary>
    public List<int> getCarsBought ()
    {
        return cars;
    }

    /*!
      * \fn getAchievementValue(AchievementManager.AchievementList achieve)
      * \brief Methodos for get a Achievement value.
     */ 
	public int getAchievementValue(AchievementManager.AchievementList achieve)
	{
		// An achievement never recorded reads as 0.
		if(achievementAcquired.ContainsKey(achieve))
		{
			int value = achievementAcquired[achieve];
			return value;
		}		
        return 0;
	}
	
    /*!
      * \fn setAchievement(AchievementManager.AchievementList achieve)
      * \brief Methodos for set a Achievement value.
     */
    public void setAchievement(AchievementManager.AchievementList achieve)
	{
		// Counts occurrences: the first call stores 1 and each later call adds 1, so three calls
		// leave 3.
		if(achievementAcquired.ContainsKey(achieve))
        {              
            achievementAcquired[achieve] = achievementAcquired[achieve] + 1;					
        }
        else
        {
			achievementAcquired.Add(achieve, 1);
		}
	}

    /// <summary>
    /// Prepares the object for writing. For each quest slot it asks Achieve for the counter values
    /// of achievement "Quest"+index (quest 7 reads "Quest7") and stores them in savedValues. It
    /// then copies them into the key and value lists in enumeration order, and flattens the
    /// achievement dictionary the same way. Both list pairs are built fresh on each call, so
    /// earlier contents are dropped.
    /// </summary>
    public void pre_save()
    {
        for (int index=0; index<questProgress.Length; ++index) {
          QuestProgress r = questProgress[index];
          String xKey = "Quest"+r.index.ToString();
          Achieve     instance = Achieve.GetInstance();
          instance.getAchievementValues(xKey, out r.savedValues);
          r.questProgressKeys = new List<string>();
          r.questProgressValues = new List<float>();
          foreach (KeyValuePair<string,float> pair in r.savedValues) {
              r.questProgressKeys.Add(pair.Key);
              r.questProgressValues.Add(pair.Value);
          }
          questProgress[index] = r;
        }
        achievementAcquiredKeys = new List<AchievementManager.AchievementList>();
        achievementAcquiredValues = new List<int>();
        foreach (KeyValuePair<AchievementManager.AchievementList,int> pair in achievementAcquired) {
            achievementAcquiredKeys.Add(pair.Key);
            achievementAcquiredValues.Add(pair.Value);
        }
    }

    /// <summary>
    /// Restores state after a load. For multi-round quests only, it rebuilds savedValues from the
    /// parallel lists when the loaded dictionary is null, then writes every value into Achieve as a
    /// counter of "Quest"+index; other quests are skipped. It then rebuilds achievementAcquired
    /// from its lists when that is null. If the ui/quest resource is missing, it returns before
    /// either step.
    /// </summary>
    public void post_load()
    {
        QuestData data = Resources.Load("ui/quest", typeof(QuestData)) as QuestData;
        if (!data) return;
        for (int index=0; index<questProgress.Length; ++index) {
            QuestProgress r = questProgress[index];
            String xKey = "Quest"+r.index.ToString();
            if (!data.quests[r.index].multiRound)
                continue;
            if (r.savedValues == null) {
                r.savedValues = new Dictionary<string,float>();
                // Pairs keys and values by position up to the shorter list, so 3 keys and 2 values
                // give 2 entries; a duplicate key makes Dictionary.Add throw.
                for (int i=0; i!=Math.Min(r.questProgressKeys.Count, r.questProgressValues.Count); ++i) {
                    r.savedValues.Add(r.questProgressKeys[i], r.questProgressValues[i]);
                }
            }
            Achieve instance = Achieve.GetInstance();
            foreach (KeyValuePair<string,float> pair in r.savedValues) {
              instance.setAchievementCounterValue (xKey, pair.Key, pair.Value);
            }
        }
        if (achievementAcquired == null) {
            achievementAcquired = new Dictionary<AchievementManager.AchievementList, int>();
            for (int i=0; i!=Math.Min(achievementAcquiredKeys.Count, achievementAcquiredValues.Count); ++i) {
                achievementAcquired.Add(achievementAcquiredKeys[i], achievementAcquiredValues[i]);
            }
        }
    }

    /// <summary>
    /// Declares in Achieve every state name that AddQuestInfoToAchieve can attach: reverse,
    /// jumping, the two character states, anyPose, and one name for each of the fourteen pose
    /// subsets short of all four.
    /// </summary>
    private void SetupAchiements()
    {
        Achieve instance = Achieve.GetInstance();
        instance.defineState("reverse");
        instance.defineState("jumping");
        instance.defineState("withPato");
        instance.defineState("withElly");
        instance.defineState("anyPose");
        instance.defineState("pose0");
        instance.defineState("pose1");
        instance.defineState("pose2");
        instance.defineState("pose3");
        instance.defineState("pose012");
        instance.defineState("pose013");
        instance.defineState("pose023");
        instance.defineState("pose123");
        instance.defineState("pose01");
        instance.defineState("pose02");
        instance.defineState("pose03");
        instance.defineState("pose12");
        instance.defineState("pose13");
        instance.defineState("pose23");
    }

    /// <summary>
    /// Clears Achieve's definitions, then defines one achievement per quest slot from QuestData; if
    /// the resource is missing, the definitions stay cleared.
    /// </summary>
    private void SetupActiveAchievements()
    {
        Achieve.GetInstance().ClearDefinitions();

        QuestData data = Resources.Load("ui/quest", typeof(QuestData)) as QuestData;
        if (!data) return;
        foreach (QuestProgress r in questProgress) {
            String xKey = "Quest"+r.index.ToString();
            AddQuestInfoToAchieve(xKey, data.quests[r.index]);
        }
    }

    /// <summary>
    /// Turns a quest description into an Achieve achievement. A character state is required only
    /// when the quest neither gets nor loses that character. The four pose flags select exactly one
    /// pose state: pose0 and pose2 give "pose02", all four give "anyPose", and none gives no pose
    /// state. Each positive goal becomes a counter starting at 0 that activates once it reaches the
    /// goal, so metersNeeded 500 yields a "distance" counter active from 500.
    /// </summary>
    private void AddQuestInfoToAchieve(String questName, QuestData.QuestInfo qInfo) 
    {
            List<String> stateValue = new List<string>();
            if (qInfo.inReverse) 
                stateValue.Add("reverse");
            if (qInfo.jumping)   
                stateValue.Add("jumping");
            if (qInfo.Pato && !qInfo.characterGet && !qInfo.characterLose) 
                stateValue.Add("withPato");
            if (qInfo.Elly && !qInfo.characterGet && !qInfo.characterLose) 
                stateValue.Add("withElly");
            if (qInfo.pose0 && qInfo.pose1 && qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("anyPose");
            if (qInfo.pose0 && !qInfo.pose1 && !qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose0");
            if (!qInfo.pose0 && qInfo.pose1 && !qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose1");
            if (!qInfo.pose0 && !qInfo.pose1 && qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose2");
            if (!qInfo.pose0 && !qInfo.pose1 && !qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose3");

            if (qInfo.pose0 && qInfo.pose1 && qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose012");
            if (qInfo.pose0 && qInfo.pose1 && !qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose013");
            if (qInfo.pose0 && !qInfo.pose1 && qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose023");
            if (!qInfo.pose0 && qInfo.pose1 && qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose123");

            if (qInfo.pose0 && qInfo.pose1 && !qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose01");
            if (qInfo.pose0 && !qInfo.pose1 && qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose02");
            if (qInfo.pose0 && !qInfo.pose1 && !qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose03");
            if (!qInfo.pose0 && qInfo.pose1 && qInfo.pose2 && !qInfo.pose3)   
                stateValue.Add("pose12");
            if (!qInfo.pose0 && qInfo.pose1 && !qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose13");
            if (!qInfo.pose0 && !qInfo.pose1 && qInfo.pose2 && qInfo.pose3)   
                stateValue.Add("pose23");

            Achieve instance = Achieve.GetInstance();
            instance.defineAchievement(questName, qInfo.description, stateValue.ToArray());
            if (qInfo.metersNeeded > 0)
               instance.defineCounter(questName, "distance", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.metersNeeded);
            if (qInfo.coinsNeeded > 0)
               instance.defineCounter(questName, "coins", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.coinsNeeded);
            if (qInfo.turnDegrees > 0)
               instance.defineCounter(questName, "degrees", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.turnDegrees);
            if (qInfo.turnNeeded > 0)
               instance.defineCounter(questName, "turns", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.turnNeeded);
            // Getting or losing a character is counted rather than required as a state; a quest
            // with both Pato and Elly set defines both counters.
            if (qInfo.Pato && qInfo.characterGet && qInfo.characterTimes > 0)
               instance.defineCounter(questName, "getPato", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.characterTimes);
            if (qInfo.Elly && qInfo.characterGet && qInfo.characterTimes > 0)
               instance.defineCounter(questName, "getElly", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.characterTimes);
            if (qInfo.Pato && qInfo.characterLose && qInfo.characterTimes > 0)
               instance.defineCounter(questName, "losePato", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.characterTimes);
            if (qInfo.Elly && qInfo.characterLose && qInfo.characterTimes > 0)
               instance.defineCounter(questName, "loseElly", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.characterTimes);
            // One shared "poses" counter covers whichever pose combination is set.
            if ((qInfo.pose0 || qInfo.pose1 || qInfo.pose2 || qInfo.pose3) && 
                 qInfo.poseTimes > 0)
               instance.defineCounter(questName, "poses", 0, Counter.Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO, qInfo.poseTimes);
    }

    /// <summary>
    /// Drops slot index while keeping the slots in order: later slots shift down one place, and
    /// slot 2 gets a new quest searched from one past the old last slot's index at that quest's
    /// level. Example: slots 4, 7, 9 with RemoveQuest(0) become 7, 9 and the next quest after 9 at
    /// quest 9's level. Only the new quest's achievement is defined here.
    /// </summary>
    public void RemoveQuest(int index) 
    {
        QuestData data = Resources.Load("ui/quest", typeof(QuestData)) as QuestData;
        if (!data) return;
        int newIndex = GetNextQuest(            
                       questProgress[2].index+1,
                       data.quests[questProgress[2].index].questLevel);
        for (int i=index; i<2; ++i) {
            questProgress[i] = questProgress[i+1];
        }
        QuestProgress r = new QuestProgress();
        r.index     = newIndex;
        r.startTime = DateTime.Now.ToString();
        questProgress[2] = r;
        String xKey = "Quest"+newIndex.ToString();
        AddQuestInfoToAchieve(xKey, data.quests[newIndex]);
    }

	/// <summary>
	/// Returns the first quest at or after from_index with the requested level. When none remains,
	/// it moves to the next level, wrapping from 5 back to 1, and restarts the scan at quest 0.
	/// Example: from 6 at level 2, with no level-2 quest from 6 on, it returns the first level-3
	/// quest in the whole list. It returns 0 if the resource is missing.
	/// </summary>
	public int GetNextQuest(int from_index, int looking_for_level) {
        QuestData data = Resources.Load("ui/quest", typeof(QuestData)) as QuestData;
        if (!data) return 0;
        int index = from_index;
        while (true) {
            for (; index<data.quests.Length; ++index) {
                if (data.quests[index].questLevel == looking_for_level) {
                    return index;
                }
            }
            ++looking_for_level;
            if (looking_for_level > 5)
                looking_for_level = 1;
            index = 0;
        }
	}

    /// <summary>
    /// Resets Achieve's counters for each slot whose quest is not multi-round; multi-round quests
    /// keep their accumulated progress.
    /// </summary>
    public void ResetQuest() 
    {
        QuestData data = Resources.Load("ui/quest", typeof(QuestData)) as QuestData;
        if (!data) return;
        foreach (QuestProgress r in questProgress) {
            if (data.quests[r.index].multiRound) continue;
            String xKey = "Quest"+r.index.ToString();
            Debug.Log("Reset Quest "+xKey);
            Achieve instance = Achieve.GetInstance();
            instance.ResetAchievementCounters(xKey);
        }
    }
}
