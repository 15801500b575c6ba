/*
 * Turns each tutorial step's UpperText and BottomText into translation ids and registers the texts
 * in the TranslationData asset. A text that already starts with the prefix is treated as an id and
 * only gets empty entries in languages that lack it. Any other text is matched by content in
 * OriginalText, reusing an existing id or making one from the step index, and the step then stores
 * that id instead of the text. All upper texts are handled before any bottom text.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "tutorial", menuName = "RunFun/TutorialData", order = 4)]
public class TutorialData : TrScriptableObject
{
    /// <summary>
    /// Values are distinct powers of two from 2 to 16384, so they can be combined as bit flags; 1
    /// is not used.
    /// </summary>
    public enum TutorialFlag
    {
        None = 0,
        SALTO = 2,
        COLISION = 4,
        CHARCO = 8,
        GIRO = 16,
        ESCAPA = 32,
        TRUCOS = 64,
        GRINDEA = 128,
        CUEVAS = 256,
        MEJORAS = 512,
        PERSONAJE = 1024,
        LLAVE = 2048,
        COFRES = 4096,
        DESBLOQUEA = 8192,
        CARRO = 16384
    }

    [Serializable]
    public struct TutorialStep
    {
        public TutorialFlag StepFlag;
        [TrText]
        public string UpperText;
        public Sprite Image;
        [TrText]
        public string BottomText;
    }

    /// <summary>
    /// After TrUpdate, each step's text fields hold ids such as "TutorialDataT0" rather than
    /// readable text.
    /// </summary>
    public TutorialStep[] tutorial;

    public override string TrPrefix() { return "TutorialData"; }

    public override void TrUpdate()
    {
        // Resources.Load returns null when no asset named "languages" exists, and the pass then
        // changes nothing.
        TranslationData translationdata = Resources.Load<TranslationData>("languages");
        if (translationdata == null)
        {
            Debug.Log("TrScriptableObject: Try update without TranslationData");
            return;
        }

        for (int i = 0; i < (tutorial.Length); ++i)
        {
            // TutorialStep is a struct, so this is a copy; the id only reaches the array through
            // the write-back below.
            TutorialStep erStep = tutorial[i];
            string stringId = erStep.UpperText;
            // A null text throws here, and any text that happens to begin with the prefix is taken
            // as an id.
            if (stringId.StartsWith(TrPrefix()))
            {
                TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                entry.grougId = TrPrefix();
                entry.stringId = stringId;
                entry.translation = string.Empty;
                foreach (TranslationData.Language language in translationdata.Languages)
                {
                    // Language is copied by foreach, but translations is a shared List reference,
                    // so Add changes the asset; the Exists check keeps repeated runs from adding
                    // duplicates.
                    if (!language.translations.Exists(x => x.grougId == entry.grougId && x.stringId == entry.stringId))
                    {        // es en realidad IndexOf comparando el groupid y el stringid.
                        language.translations.Add(entry);
                    }
                }
            }
            else
            {
                string original = erStep.UpperText;
                // Matching is by exact text within the group, first match wins: if steps 0 and 2
                // both read "Tap", step 2 reuses "TutorialDataT0" added moments earlier.
                int index = translationdata.OriginalText.translations.FindIndex(x => x.grougId == TrPrefix() && x.translation == original);
                if (index > -1)
                {
                    stringId = translationdata.OriginalText.translations[index].stringId;
                }
                else
                {                                                                                                        // signfica que no esta repetido
                    // The id depends only on the step's position and the text slot, e.g. step 4
                    // gives "TutorialDataT4".
                    stringId = TrPrefix() + "T" + (i).ToString();
                    TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                    entry.grougId = TrPrefix();
                    entry.stringId = stringId;
                    entry.translation = original;
                    // An edited text gets its step's id again: its old entries give way to the new text.
                    translationdata.OriginalText.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                    translationdata.OriginalText.translations.Add(entry);

                    // The entry already added to OriginalText is a stored struct copy, so clearing
                    // this field only affects the copies added to the languages.
                    entry.translation = string.Empty;
                    foreach (TranslationData.Language language in translationdata.Languages)
                    {
                        // Any translation already made for this id is dropped and replaced by an
                        // empty one.
                        language.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                        language.translations.Add(entry);
                    }
                }
                // The step keeps the id whether it was reused or newly made.
                erStep.UpperText = stringId;
                tutorial[i] = erStep;
            }
        }


        // Same pass for BottomText, with "B" ids; since it runs second, a bottom text equal to an
        // upper text reuses that upper "T" id.
        for (int i = 0; i < (tutorial.Length); ++i)
        {
            TutorialStep erStep = tutorial[i];
            string stringId = erStep.BottomText;
            if (stringId.StartsWith(TrPrefix()))
            {
                TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                entry.grougId = TrPrefix();
                entry.stringId = stringId;
                entry.translation = string.Empty;
                foreach (TranslationData.Language language in translationdata.Languages)
                {
                    if (!language.translations.Exists(x => x.grougId == entry.grougId && x.stringId == entry.stringId))
                    {        // es en realidad IndexOf comparando el groupid y el stringid.
                        language.translations.Add(entry);
                    }
                }
            }
            else
            {
                string original = erStep.BottomText;
                int index = translationdata.OriginalText.translations.FindIndex(x => x.grougId == TrPrefix() && x.translation == original);
                if (index > -1)
                {
                    stringId = translationdata.OriginalText.translations[index].stringId;
                }
                else
                {                                                                                                        // signfica que no esta repetido
                    // For example, a new bottom text on step 0 gets "TutorialDataB0".
                    stringId = TrPrefix() + "B" + (i).ToString();
                    TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                    entry.grougId = TrPrefix();
                    entry.stringId = stringId;
                    entry.translation = original;
                    translationdata.OriginalText.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                    translationdata.OriginalText.translations.Add(entry);

                    entry.translation = string.Empty;
                    foreach (TranslationData.Language language in translationdata.Languages)
                    {
                        language.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                        language.translations.Add(entry);
                    }
                }
                erStep.BottomText = stringId;
                tutorial[i] = erStep;
            }
        }
    }
}
