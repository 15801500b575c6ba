/*
 * Flashes a warning image by tweening its alpha between 1 and 0 in a ping-pong loop. StartWarning
 * shows the object and starts the loop, and StopWarning stops it and hides the object again.
 * hasTween makes both calls idempotent, so repeated starts do not stack tweens. The object starts
 * hidden from Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWarningAlien : MonoBehaviour {
    public Image    warningImage;
    /// <summary>
    /// True while the flash loop runs; guards against starting or stopping twice.
    /// </summary>
    [HideInInspector]
    public bool     hasTween;
	// Use this for initialization
	void Start () {
        gameObject.SetActive(false);
	}
	
	public void StartWarning () {
        if (hasTween)
        {
            return;
        }
        hasTween = true;
        gameObject.SetActive(true);
        // Clears any leftover tween on this object before starting the loop.
        iTween.Stop(gameObject);
        // Each half of the ping-pong takes 0.1 seconds, and ignoretimescale keeps it flashing
        // while the game is paused.
        iTween.ValueTo(gameObject, iTween.Hash("from",1.0f, "to",0.0f, "time",0.1f
                                               ,"looptype",iTween.LoopType.pingPong
                                               , "onupdatetarget",this.gameObject,"onupdate","changeColor"
                                               , "ignoretimescale", true));

	}
    public void StopWarning()
    {
        if (hasTween == false)
        {
            return;
        }
        iTween.Stop(gameObject);
        gameObject.SetActive(false);
        hasTween = false;
    }
    /// <summary>
    /// Keeps the image's RGB and sets only alpha to the tweened value.
    /// </summary>
    void changeColor(float value)
    {
        Color color = new Color(warningImage.color.r,
                                warningImage.color.g,
                                warningImage.color.b,
                                value);
        warningImage.color = color;
    }
}
