/*
 * Asset holding source strings and per-language translations as entry lists keyed by group id and
 * string id; TutorialData.TrUpdate loads it from Resources under the name "languages" and adds
 * entries to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "language", menuName = "TranslationData", order = 1)]
public class TranslationData : ScriptableObject
{
    [Serializable]
    public struct TranslationEntry
    {
        public string grougId;
        public string stringId;
        public string translation;
    }

    [Serializable]
    public struct Language
    {
        public string languageId;
        public List<TranslationEntry> translations;
    }

    public int nextStringId = 0;
    public Language OriginalText = new Language();
    public List<Language> Languages = new List<Language>();
}
