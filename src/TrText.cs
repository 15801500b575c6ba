/*
 * On Start, and again on each resetTranslate call, hands the sibling Text component and the
 * lowercased stringId to the Translation singleton, which does the lookup.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[AddComponentMenu("UI/TrText")]
public class TrText : MonoBehaviour
{
    [ReadOnly]
    public string groupId;
    [ReadOnly]
    public string stringId;

    void Start()
    {
        initTranslate();
    }

    void initTranslate()
    {
        Text text = GetComponent<Text>();
        Translation.GetInstance().getString(text, stringId.ToLower());
    }

    public void resetTranslate()
    {
        initTranslate();
    }
}
