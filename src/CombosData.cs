/*
 * Holds combo definitions in nine lists, eight tied to a pose and one without a pose, and turns a
 * set of moves and power-ups into a combo name and a score. The lists are gathered into comboOrder
 * in a fixed order: indices 0 to 7 are the poses and 8 is withoutPose, so callers choose a list by
 * that index. getNameComboFinal builds that order on first use and finds the first combo that
 * matches the input in any move order. It stores that combo's score, which getCurrentScore then
 * returns. TrUpdate rebuilds the order and rewrites each combo name into a translation key,
 * registering the text in the TranslationData asset it loads from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "combos", menuName = "RunFun/CombosData", order = 1)]
public class CombosData : TrScriptableObject
{
    /// <summary>
    /// Each list is read by its position: crossList puts poseDisco at index 0 through poseArtist at
    /// 7, and that index also appears in generated translation keys.
    /// </summary>
    public List<Combo> poseDisco = null;
    public List<Combo> posePirata = null;
    public List<Combo> poseTe = null;
    public List<Combo> poseSleep = null;
    public List<Combo> poseMusic = null;
    public List<Combo> poseSelfie = null;
    public List<Combo> poseCircus = null;
    public List<Combo> poseArtist = null;

    /// <summary>
    /// Index 8 in comboOrder, and the only list that getNameComboTag and getNamePowerUpTag search.
    /// </summary>
    public List<Combo> withoutPose = null;

    [System.Serializable]
    public struct Combo
    {
        /// <summary>
        /// Holds either display text or, once TrUpdate has run, a key that begins with the TrPrefix
        /// value; the getName methods return it exactly as stored.
        /// </summary>
        [TrText]
        public string name;
        /// <summary>
        /// The moves a combo requires; matching ignores their order, but a repeated move needs as
        /// many matching input moves.
        /// </summary>
        public ComboEnum[] comboArray;
        /// <summary>
        /// The power-ups the input must match; getNameComboFinal explains how they are counted.
        /// </summary>
        public DataGame.powerUpType[] powerUp;

        /// <summary>
        /// Scores for one, two and three characters; getScoreNumberCharacters picks one of them
        /// from the character count it is given.
        /// </summary>
        public int oneCharacter;
        public int twoCharacter;
        public int thirdCharacter;
    }

    /// <summary>
    /// Built by crossList and holds the same list objects as the fields, so writing through it
    /// changes the fields too.
    /// </summary>
    private List<List<Combo>> comboOrder = null;
    /// <summary>
    /// Score of the last combo matched by getNameComboFinal; it is 0 before any match and unchanged
    /// when nothing matches or the character count is not 1 to 3.
    /// </summary>
    private int score;

    /// <summary>
    /// Used both as the group id for every translation entry and as the prefix that marks a name as
    /// already being a key.
    /// </summary>
    public override string TrPrefix()
    {
        return "CombosData";
    }

    /// <summary>
    /// The order of these adds sets the indexList values callers use and the index inside generated
    /// keys, so reordering them changes which list each index selects and which keys are generated.
    /// </summary>
    private void crossList()
    {
        comboOrder = new List<List<Combo>>();
        comboOrder.Add(poseDisco);
        comboOrder.Add(posePirata);
        comboOrder.Add(poseTe);
        comboOrder.Add(poseSleep);
        comboOrder.Add(poseMusic);
        comboOrder.Add(poseSelfie);
        comboOrder.Add(poseCircus);
        comboOrder.Add(poseArtist);

        comboOrder.Add(withoutPose);

    }

    /// <summary>
    /// Turns every name in one list into a translation key. A name that already starts with the
    /// prefix only gets a blank entry in languages that lack it. Any other name reuses the key of a
    /// matching original text, or gets a new key whose original text is stored and whose language
    /// entries are reset to blank.
    /// </summary>
    private void translateList(TranslationData translationData, int index)
    {
        for (int i = 0; i < comboOrder[index].Count; ++i)
        {
            Combo comboData = comboOrder[index][i];
            string id = comboData.name;
            // Generated keys start with the prefix, so a later TrUpdate takes this branch and
            // leaves existing translations alone.
            if (id.StartsWith(TrPrefix()))
            {
                TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                entry.grougId = TrPrefix();
                entry.stringId = id;
                entry.translation = string.Empty;

                foreach (TranslationData.Language language in translationData.Languages)
                {
                    bool exist = language.translations.Exists(x => x.grougId == entry.grougId && x.stringId == entry.stringId);

                    if (!exist)
                    {
                        language.translations.Add(entry);
                    }
                }
            }
            else
            {
                string original = comboData.name;
                // Looks the raw text up among this group's original texts, so identical text in
                // several combos shares one key.
                int originalIndex = translationData.OriginalText.translations.FindIndex(x => x.grougId == TrPrefix() && x.translation == original);

                if (originalIndex > -1)
                {
                    id = translationData.OriginalText.translations[originalIndex].stringId;
                }
                else
                {
                    // Builds the key from the list index and the position, e.g. index 2 and
                    // position 4 give CombosData_2_4.
                    id = TrPrefix() + "_" + index + "_" + i;
                    TranslationData.TranslationEntry entry = new TranslationData.TranslationEntry();
                    entry.grougId = TrPrefix();
                    entry.stringId = id;
                    entry.translation = original;
                    // Removing first keeps one original entry per key when the key already exists
                    // with other text.
                    translationData.OriginalText.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                    translationData.OriginalText.translations.Add(entry);
                    entry.translation = string.Empty;

                    foreach (TranslationData.Language language in translationData.Languages)
                    {
                        // Replaces any translation already stored for this key with the blank
                        // entry.
                        language.translations.RemoveAll(x => x.grougId == entry.grougId && x.stringId == entry.stringId);
                        language.translations.Add(entry);
                    }
                }


                // Combo is a struct, so comboData is a copy, and only storing it back into the
                // list changes the stored name.
                comboData.name = id;
                comboOrder[index][i] = comboData;
            }
        }
    }

    public int getCurrentScore()
    {

       return score;
    }

    /// <summary>
    /// Sets score from the combo's value for 1, 2 or 3 characters; any other count leaves score as
    /// it was.
    /// </summary>
    private void getScoreNumberCharacters(Combo combo, int numCharacters)
    {
        if( numCharacters == 1)
            score = combo.oneCharacter;

        else if (numCharacters == 2)
            score = combo.twoCharacter;

        else if (numCharacters == 3)
            score = combo.thirdCharacter;
    }

    /// <summary>
    /// Returns the name of the first combo in list indexList whose moves match the input as a
    /// multiset and whose power-ups fit typePowerup, and records that combo's score. It returns an
    /// empty string when nothing matches, and the list indexer throws for an indexList outside 0 to
    /// 8.
    /// </summary>
    public string getNameComboFinal(List<ComboEnum> list, int indexList, int numCharacters, List<DataGame.powerUpType> typePowerup)
    {
        string name = string.Empty;
        // Builds the order on first use, so lookups work without a prior TrUpdate call.
        if (comboOrder == null)
            crossList();
        List<Combo> comboList = comboOrder[indexList];

        for(int z = 0 ; z < comboList.Count ; z++)
        {
            int count = 0;
            int numCombos = comboList[z].comboArray.Length;
            int numPowerUp = 0;
            // numPowerUp counts each equal pair of combo and input power-ups; e.g. combo [A, B]
            // with input [A] gives 1, which equals the input count, so extra combo power-ups do
            // not block a match.
            for(int g = 0 ; g < comboList[z].powerUp.Length ; g++)
            {
                for(int f = 0 ; f < typePowerup.Count ; f++)
                {
                    if (comboList[z].powerUp[g] == typePowerup[f])
                        numPowerUp++;
                }
            }

            // Matching ignores order, so the same moves in any order match; each move of the
            // combo takes one input move not taken yet.
            if (numCombos == list.Count && numPowerUp == typePowerup.Count)
            {
                // taken marks input moves that are already paired, so a combo [UP, UP] needs two
                // UP moves in the input.
                bool[] taken = new bool[list.Count];
                // With empty input and an empty comboArray this loop never runs, so that combo
                // cannot match.
                for (int x = 0; x < numCombos ; x++)
                {
                
                    for (int s = 0 ; s < list.Count ; s++)
                    {
                        if (!taken[s] && comboList[z].comboArray[x] == list[s])
                        {
                            taken[s] = true;
                            count++;
                            break;
                        }
                    }

                    // Each step adds one at most, so the count is reached only once every entry of
                    // comboArray has found its move.
                    if (count == list.Count)
                    {
                        getScoreNumberCharacters(comboList[z], numCharacters);
                        return comboList[z].name;
                    }
                }
            }
        }

        // Reached only when no combo matched; score keeps its previous value.
        return name;
    }

    /// <summary>
    /// Names the withoutPose combo for a tag and a direction. A tag equal to the direction, or one
    /// that is not among the four directions, is matched alone against one-move combos. Otherwise
    /// the pair is matched against two-move combos in either order.
    /// </summary>
    public string getNameComboTag(ComboEnum tag, ComboEnum direction)
    {

        string name = string.Empty;

        if (tag == direction || !(tag == ComboEnum.CE_UP || tag == ComboEnum.CE_DOWN || tag == ComboEnum.CE_LEFT || tag == ComboEnum.CE_RIGHT))
        {
            for (int a = 0; a < withoutPose.Count; a++)
            {
                if (withoutPose[a].comboArray.Length == 1)
                {
                    if (tag == withoutPose[a].comboArray[0])
                    {
                        return withoutPose[a].name;
                    }
                }
            }

        }

        else
        {
            // Example: tag CE_UP with direction CE_LEFT matches a combo [CE_LEFT, CE_UP], with
            // count reaching 2 on its second move.
            ComboEnum[] posibleCombo = { tag, direction };           
            for (int i = 0 ; i < withoutPose.Count ; i++)
            {
                int count = 0;
                if (withoutPose[i].comboArray.Length == posibleCombo.Length)
                {
                    for (int j = 0 ; j < withoutPose[i].comboArray.Length ; j++)
                    {

                        for (int z = 0; z < posibleCombo.Length; z++)
                        {
                            if (withoutPose[i].comboArray[j] == posibleCombo[z])
                            {
                                count++;
                            }
                        }

                        // Checked after each combo move, so the name is returned as soon as both
                        // moves are counted.
                        if (count == posibleCombo.Length)
                        {
                            return withoutPose[i].name;
                        }
                    }
                }

            }

        }

        return name;
    }

    /// <summary>
    /// Returns the first withoutPose combo whose only power-up is type, without looking at its
    /// moves, or an empty string if none.
    /// </summary>
    public string getNamePowerUpTag(DataGame.powerUpType type)
    {

        string name = string.Empty;
       


        for (int a = 0; a < withoutPose.Count; a++)
        {
            if (withoutPose[a].powerUp.Length == 1)
            {
                if (type == withoutPose[a].powerUp[0])
                {
                    return withoutPose[a].name;
                }
            }
        }


        return name;
    }

    /// <summary>
    /// Rebuilds comboOrder and rewrites the names in every list in comboOrder order, so generated
    /// keys use list indices 0 to 8.
    /// </summary>
    public override void TrUpdate()
    {
        crossList();

        // Loads the TranslationData asset named languages from a Resources folder; if it is
        // missing, the method logs and changes nothing.
        TranslationData translationData = Resources.Load<TranslationData>("languages");

        if (translationData == null)
        {
            Debug.Log("TrScriptableObject: Try update without TranslationData");
            return;
        }

        for (int i = 0; i < comboOrder.Count; i++)
        {
            translateList(translationData, i);
        }


    }


}
