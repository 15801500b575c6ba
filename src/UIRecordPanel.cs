/*
 * Slides a record banner up, holds it, and slides it back down, as one cycle started by
 * openRecordPanel. The opening tween's completion calls closeRecordPanel, and that tween's
 * two-second delay keeps the banner in place. The full cycle lasts 0.5 + 2 + 0.5 = 3 seconds of
 * unscaled time. Start caches the RectTransform and both positions that the tweens and
 * MoveGuiElement use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRecordPanel : MonoBehaviour {
    private RectTransform questElement;
    private Vector2 fromPosition;
    private Vector2 targetPosition;

    // Use this for initialization
    void Start() {
        questElement = gameObject.GetComponent<RectTransform>();

        targetPosition = new Vector2(0, 20);
        fromPosition = new Vector2(0, -100);
    }

    public void openRecordPanel() {
        // ignoretimescale keeps the slide moving even while Time.timeScale is 0.
        iTween.ValueTo(gameObject, iTween.Hash("from"              , fromPosition,
                                               "to"                , targetPosition,
                                               "time"              , 0.5f,
                                               "onupdatetarget"    , this.gameObject,
                                               "onupdate"          , "MoveGuiElement",
                                               "oncompletetarget"  , this.gameObject,
                                               "oncomplete"        , "closeRecordPanel",
                                               "ignoretimescale"   , true));
    }

    public void closeRecordPanel() {
        // The delay is the time the banner stays visible before sliding from y 20 back down to y
        // -100.
        iTween.ValueTo(gameObject, iTween.Hash("from",targetPosition
                                               , "to",fromPosition
                                               , "time",0.5f
                                               ,"delay",2.0f
                                               , "onupdatetarget",this.gameObject
                                               , "onupdate","MoveGuiElement"
                                               , "ignoretimescale", true));
    }

    /// <summary>
    /// Called on every tween update with the interpolated position.
    /// </summary>
    public void MoveGuiElement(Vector2 position) {
        questElement.anchoredPosition = position;
    }
}
