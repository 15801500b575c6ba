using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texts by id from the "languages" TranslationData, in the saved language or, while none is
/// saved, in the system's.
/// </summary>
public class Translation
{
    private static Translation instance = null;
    private TranslationData m_Data;

    public static Translation GetInstance()
    {
        if (instance == null)
        {
            instance = new Translation();
        }
        return instance;
    }

    private Translation()
    {
        m_Data = Resources.Load("languages", typeof(TranslationData)) as TranslationData;
    }

    /// <summary>
    /// The languageId in use, "es" or "en", which is also the name of its toggle in the menu.
    /// </summary>
    public string getSystemLanguage()
    {
        int language = SGamePackageSaveNew.GetInstance().language;
        if (language <= 0)
        {
            language = Application.systemLanguage == SystemLanguage.Spanish ? (int)Languages.TID_SPANISH : (int)Languages.TID_ENGLISH;
        }
        return language == (int)Languages.TID_SPANISH ? "es" : "en";
    }

    /// <summary>
    /// Ids match in any case, since TrText lowercases them. A language entry left empty (as
    /// TrUpdate adds them) gives the OriginalText one, and an unknown id comes back unchanged.
    /// </summary>
    public string getString(string id)
    {
        string languageId = getSystemLanguage();
        TranslationData.Language language = m_Data.Languages.Find(x => x.languageId == languageId);
        TranslationData.TranslationEntry entry = language.translations.Find(x => isText(x, id));
        if (entry.translation == null)
        {
            entry = m_Data.OriginalText.translations.Find(x => isText(x, id));
        }
        return entry.translation ?? id;
    }

    public void getString(Text text, string id)
    {
        text.text = getString(id);
    }

    private bool isText(TranslationData.TranslationEntry entry, string id)
    {
        return string.Equals(entry.stringId, id, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(entry.translation);
    }

    /// <summary>
    /// Applies the current language again to every TrText and STranslation under root, inactive
    /// ones included.
    /// </summary>
    public void resetLanguage(GameObject root)
    {
        foreach (TrText text in root.GetComponentsInChildren<TrText>(true))
        {
            text.resetTranslate();
        }
        foreach (STranslation text in root.GetComponentsInChildren<STranslation>(true))
        {
            text.resetTranslate();
        }
    }
}
