/*
 * Holds chest item and chest type data as an asset and registers their titles with the translation
 * table. TrUpdate walks items, then chest. A title already carrying the ChestData prefix is
 * treated as a key and added, empty, to any language missing it. Any other title is treated as
 * source text. It is replaced by an existing key whose original text matches. Failing that, it
 * gets a new key whose text goes into OriginalText, with an empty slot in every language.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "chest", menuName = "RunFun/ChestData", order=3)]
public class ChestData : TrScriptableObject
{
    [Header("Items in chest")]
    public ChestItem[] items;

    [Header("Chest Types")]
    public Chest[] chest;

    [System.Serializable]
    public struct ChestItem
    {
        [TrText]
        public string title;
        public int amountToUnlock;
        public Sprite cardImage;
    }

    [System.Serializable]
    public struct Chest
    {
        [TrText]
        public string title;
        public int hoursToOpen;
        public int[] itemsPerPack;
    }

    public override void TrUpdate()
    {
        TranslationData translationData = Resources.Load<TranslationData>("languages");
        // Without a languages asset in Resources, the titles are left unkeyed.
        if (translationData == null)
        {
            Debug.Log("TrScriptableObject: Try update without TranslationData");
            return;
        }


        for (int i = 0; i < items.Length; i++)
        {
            // ChestItem is a struct, so tmp is a copy; the rewritten title sticks only because of
            // the write-back to items[i] below.
            ChestItem tmp = items[i];
            if (tmp.title.StartsWith(TrPrefix()))
            {
                TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                entry.grougId = TrPrefix();
                entry.stringId = tmp.title;
                entry.translation = string.Empty;
                foreach (TranslationData.Language thisLanguage in translationData.Languages)
                {
                    // Adds the key only where it is absent, so running TrUpdate again creates no
                    // duplicates.
                    if (!thisLanguage.translations.Exists(x => x.grougId == entry.grougId && x.stringId == entry.stringId))
                    {
                        thisLanguage.translations.Add(entry);
                    }
                }
            }
            else
            {
                // Not setup yet.
                string original = tmp.title;
                // Looks up this exact text among the group's earlier keys, so two items with the
                // same title share one key.
                int index = translationData.OriginalText.translations.FindIndex(x => x.grougId == TrPrefix() && x.translation == original);
                if (index > -1)
                {
                    tmp.title = translationData.OriginalText.translations[index].stringId;
                }
                else
                {
                    // Item keys are the prefix plus the index with no separator: item 3 gets
                    // ChestData3.
                    tmp.title = TrPrefix() + i.ToString();
                    TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                    entry.grougId = TrPrefix();
                    entry.stringId = tmp.title;
                    entry.translation = original;
                    // Removing any old entry with this key first keeps exactly one entry per key,
                    // replacing text left by an item that used to sit at this index.
                    translationData.OriginalText.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                    translationData.OriginalText.translations.Add(entry);
                    entry.translation = string.Empty;
                    foreach (TranslationData.Language thisLanguage in translationData.Languages)
                    {
                        thisLanguage.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                        thisLanguage.translations.Add(entry);
                    }


                }
                items[i] = tmp;
            }
        }

        // Adicionando texto de chest
        for (int i = 0; i < chest.Length; i++)
        {
            Chest tmp = chest[i];
            if (tmp.title.StartsWith(TrPrefix()))
            {
                TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                entry.grougId = TrPrefix();
                entry.stringId = tmp.title;
                entry.translation = string.Empty;
                foreach (TranslationData.Language thisLanguage in translationData.Languages)
                {
                    if (!thisLanguage.translations.Exists(x => x.grougId == entry.grougId && x.stringId == entry.stringId))
                    {
                        thisLanguage.translations.Add(entry);
                    }
                }
            }
            else
            {
                // Not setup yet.
                string original = tmp.title;
                int index = translationData.OriginalText.translations.FindIndex(x => x.grougId == TrPrefix() && x.translation == original);
                if (index > -1)
                {
                    tmp.title = translationData.OriginalText.translations[index].stringId;
                }
                else
                {
                    // Chest keys carry an underscore, so they never collide with item keys: chest
                    // 1 is ChestData_1, while item 1 is ChestData1.
                    tmp.title = TrPrefix() + "_" + i.ToString();
                    TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                    entry.grougId = TrPrefix();
                    entry.stringId = tmp.title;
                    entry.translation = original;
                    translationData.OriginalText.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                    translationData.OriginalText.translations.Add(entry);
                    entry.translation = string.Empty;
                    foreach (TranslationData.Language thisLanguage in translationData.Languages)
                    {
                        thisLanguage.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                        thisLanguage.translations.Add(entry);
                    }
                }
                // Written back for the same reason as items[i]: Chest is a struct.
                chest[i] = tmp;
            }
        }
    }

    /// <summary>
    /// Group id for every key, and the prefix that marks a title as already keyed.
    /// </summary>
    public override string TrPrefix()
    {
        return "ChestData";
    }
}
