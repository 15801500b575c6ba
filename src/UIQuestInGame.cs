/*
 * Shows an in-game quest banner as a chain of three tweens. It slides the element up from y -100
 * to y 20 in half a second, plays the check sprite animation for two seconds, then slides back
 * down. Each step starts the next through its iTween oncomplete callback, so calling
 * openInGameQuest alone runs the whole sequence. The RectTransform and both positions come from
 * Start, so Start must have run before the banner is opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestInGame : MonoBehaviour
{
    public Image CheckImg;

    private RectTransform questElement;
    private Vector2 fromPosition;
    private Vector2 targetPosition;
    
    /// <summary>
    /// Frame table for the check animation; MoveCheckAnim only reads indices 0 to 19, so at least
    /// 20 sprites must be assigned.
    /// </summary>
    public Sprite[] checkAnimation = new Sprite[20];
    
    // Use this for initialization
    void Start() {
        questElement = gameObject.GetComponent<RectTransform>();

        targetPosition = new Vector2(0, 20);
        fromPosition = new Vector2(0, -100);
    }

    public void openInGameQuest() {
        // Resets the check to its first frame so that a repeat showing does not open on the last
        // frame of the previous one.
        CheckImg.sprite = checkAnimation[0];
        iTween.ValueTo(gameObject, iTween.Hash("from",fromPosition, "to",targetPosition, "time",0.5f
                                               , "onupdatetarget",this.gameObject,"onupdate","MoveGuiElement"
                                               , "oncompletetarget",this.gameObject,"oncomplete","checkInGameQuest"
                                               , "ignoretimescale", true));
    }

    public void checkInGameQuest() {
        // The tweened value runs from 0 to 152 over two seconds. Frames past 19 are clamped, so
        // for example 152 gives Min(152, 19) = 19, and the check holds its last sprite for the
        // rest of the run.
        iTween.ValueTo(gameObject, iTween.Hash("from",0, "to",152, "time",2
                                               , "onupdatetarget",this.gameObject,"onupdate","MoveCheckAnim"
                                               , "oncompletetarget",this.gameObject,"oncomplete","closeInGameQuest"
                                               , "ignoretimescale", true));
    }

    public void closeInGameQuest() {
        // Reverses the opening slide and has no completion callback, so the chain ends here.
        iTween.ValueTo(gameObject, iTween.Hash("from",targetPosition, "to",fromPosition, "time",0.5f
                                               , "onupdatetarget",this.gameObject,"onupdate","MoveGuiElement"
                                               , "ignoretimescale", true));
    }

    public void MoveGuiElement(Vector2 position) {
        questElement.anchoredPosition = position;
    }
    public void MoveCheckAnim(int frame) {
        CheckImg.sprite = checkAnimation[Mathf.Min(frame, 19)];
    }
}
