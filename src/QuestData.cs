/*
 * Holds quest and reward definitions as an asset and keeps the quest descriptions linked to the
 * "languages" TranslationData. TrUpdate turns each plain-text description into a key of the form
 * "QuestData" plus an index. It records the text under that key in the OriginalText table and adds
 * an empty entry for each language. Descriptions that already start with the prefix count as keys
 * and only get missing language entries added.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "quest",menuName="RunFun/QuestData",order=1)]
public class QuestData : TrScriptableObject
{
    public enum QuestType
    {
        QT_CHARACTER,
        QT_DISTANCE,
        QT_COINS,
        QT_POSE,
        QT_TURN,
        QT_COMBO
    };

    [Serializable]
    public struct QuestInfo
    {
		[TrText]
		public string description;

		[Header("Quest Attributtes")]
        public QuestType questType;
        public int questLevel;
        public bool multiRound;

		[Header("Character")]
		public bool characterGet;
        public bool characterLose;
        public int characterTimes;
        public bool Pato;
        public bool Elly;

		[Header("Pose")]
        public bool pose0;
        public bool pose1;
        public bool pose2;
        public bool pose3;
        public int poseTimes;

		[Header("Car State")]
        public bool inReverse;
        public bool jumping;

		[Header("Game Meters")]
        public int metersNeeded;
        public int coinsNeeded;
        public float turnDegrees;
        public int turnNeeded;
    };

    [Serializable]
    public struct RewardInfo
    {
        public int coinsReward;
        public int coinsBuy;
    };

    public Sprite runIcon;
    public Sprite comboIcon;
    public Sprite characterIcon;
    public Sprite turnIcon;
    public Sprite poseIcon;
    public Sprite coinsIcon;
    public QuestInfo[] quests;
    /// <summary>
    /// Six reward slots are allocated by default; nothing here ties this count to the number of
    /// quests.
    /// </summary>
    public RewardInfo[] rewards = new RewardInfo[6];

    public override string TrPrefix()
    {
        return "QuestData";
    }

    public override void TrUpdate()
    {
        TranslationData translationData = Resources.Load<TranslationData>("languages");
        
        // Without the "languages" resource in a Resources folder, nothing is changed.
        if (translationData == null) 
        {
            Debug.Log ("TrScriptableObject: Try update without TranslationData");
            return;
        }

        for(int i = 0; i< quests.Length; i++)
        {
            // QuestInfo is a struct, so this is a copy; any change must be written back to
            // quests[i].
            QuestInfo nextQuest = quests[i];
            string nextDescription = nextQuest.description;

            // A description that already begins with "QuestData" is taken as a key; each language
            // without an entry for it gets one with an empty translation, and existing entries are
            // left untouched.
            if (nextDescription.StartsWith(TrPrefix()))
            {
                TranslationData.TranslationEntry originalEntry;

                originalEntry.grougId = TrPrefix();
                originalEntry.stringId = nextDescription;
                originalEntry.translation = string.Empty;

                foreach(TranslationData.Language language in translationData.Languages)
                {
                    if(!language.translations.Exists(x => x.grougId == originalEntry.grougId && x.stringId == originalEntry.stringId))
                    {
                        language.translations.Add(originalEntry);
                    }
                }
            }
            else
            {
                string originalText;
                originalText = nextQuest.description;

                // Text already registered in this group reuses its key, so identical descriptions
                // share one key.
                int index = translationData.OriginalText.translations.FindIndex(x => x.grougId == TrPrefix() && x.translation == originalText);
                if (index > -1)
                {
                    nextDescription = translationData.OriginalText.translations[index].stringId;
                }
                else
                {
                    // New text is keyed by array index, e.g. the quest at index 3 becomes
                    // "QuestData3"; entries already stored under that key are removed before the
                    // new ones are added, so the key appears once per table.
                    nextDescription = TrPrefix() + i.ToString();
                    TranslationData.TranslationEntry originalEntry;

                    originalEntry = new TranslationData.TranslationEntry();
                    originalEntry.grougId = TrPrefix();
                    originalEntry.stringId = nextDescription;
                    originalEntry.translation = originalText;

                    translationData.OriginalText.translations.RemoveAll(x => x.grougId == originalEntry.grougId && x.stringId == originalEntry.stringId);
                    translationData.OriginalText.translations.Add(originalEntry);

                    // TranslationEntry is a struct, so the copy stored in OriginalText keeps the
                    // text; only the copies added to the languages get an empty translation.
                    originalEntry.translation = string.Empty;
                    foreach (TranslationData.Language language in translationData.Languages)
                    {
                        language.translations.RemoveAll(x => x.grougId == originalEntry.grougId && x.stringId == originalEntry.stringId);
                        language.translations.Add(originalEntry);
                    }

                }

                nextQuest.description = nextDescription;
                // Writes the copy back so the array holds the key instead of the plain text.
                quests[i] = nextQuest;
            }
        }
    }
}
