/*
 * Shows and hides a modal popup over a fade image. initPopUp, run from Start, records the popup's
 * scale and position, then parks both objects 2000 units below the fade image with the popup
 * scaled to zero. showPopup brings them to the recorded position, fades the image in to
 * m_AlphaPopUp and scales the popup up; once the fade completes, showPopupComplete lets exitPopup
 * act. exitPopup hides everything at once and, when a parent was given, sends it the answer
 * through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class SPopups : MonoBehaviour {
	
	public GameObject m_ImgFade;
	public GameObject m_Popup;

	public float m_AlphaPopUp = 0.5f;
	public float m_TimeScale = 0.5f;
	
	private bool m_IsPopupActive = false;

	private Vector3 m_ScalePopupOriginal ;
	private Vector3 m_PopupPositionBackground;
	private Vector3 m_PopupPositionForeground;
	private AnswerPopup m_Answer;

	private GameObject m_ParentObj ;
	private string m_MethodName ;
	private bool m_IsPopupTouchable ;
	
	void Start()
	{
		initPopUp () ;

	}
		
	/// <summary>
	/// Relies on initPopUp having run; before Start, the stored scale and position are still zero
	/// vectors.
	/// </summary>
	public void showPopup(GameObject parent, string method)
	{	
		m_ParentObj = parent ;
		m_MethodName = method ;
		m_IsPopupTouchable = false ;
		Vector3 pos =m_PopupPositionForeground  ;
	
		m_Popup.transform.position = pos;
		m_ImgFade.transform.position = pos;

		STweenManager.GetInstance().iTweenFadeTo(m_ImgFade,0,m_AlphaPopUp,m_TimeScale,gameObject,"showPopupComplete", null);
		iTween.ScaleTo(m_Popup, iTween.Hash("scale", m_ScalePopupOriginal, "time", m_TimeScale,"easeType", iTween.EaseType.easeInOutCubic));
		
		m_IsPopupActive = true ;
	}

    /// <summary>
    /// Same as the two-argument form but with no parent, so exitPopup sends no answer.
    /// </summary>
    public void showPopup()
    {
        Debug.Log("showPopup");
        m_ParentObj = null;
        m_IsPopupTouchable = false;
        Vector3 pos = m_PopupPositionForeground;

        m_Popup.transform.position = pos;
        m_ImgFade.transform.position = pos;

        STweenManager.GetInstance().iTweenFadeTo(m_ImgFade, 0, m_AlphaPopUp, m_TimeScale, gameObject, "showPopupComplete", null);
        iTween.ScaleTo(m_Popup, iTween.Hash("scale", m_ScalePopupOriginal, "time", m_TimeScale, "easeType", iTween.EaseType.easeInOutCubic));

        m_IsPopupActive = true;
    }

    public void showPopupComplete()
	{
		m_IsPopupTouchable = true ;
	}

    public void exitPopup(int answer = 0)
    {
        // Input is ignored until the opening fade has finished, so a tap during the animation
        // cannot close the popup.
        if (m_IsPopupTouchable)
        {

			// Values other than 0 and 1 keep the answer from the previous close.
			if(answer == 0)
				m_Answer = AnswerPopup.AP_NO ;
			else if(answer == 1)
				m_Answer = AnswerPopup.AP_YES ;
				
        	Image imgFade  =   m_ImgFade.GetComponent<Image>() ;
            Color col       = imgFade.color;
            col.a           = 0;
            imgFade.color = col;
        
            m_Popup.transform.localScale =  Vector3.zero ;

            Vector3 pos = m_PopupPositionBackground;
            m_Popup.transform.position = pos;
            m_ImgFade.transform.position = pos;

			if(m_ParentObj != null)
				onComplete() ;
       }
    }

    private void onComplete()
    {
        m_ParentObj.SendMessage(m_MethodName, m_Answer);
    }

	
	public bool popupActive
	{
		get { return m_IsPopupActive ; }
		set { m_IsPopupActive = value ;}
	}

   private void initPopUp()
    {
        Image imgFade = m_ImgFade.GetComponent<Image>();
        Color col = imgFade.color;
        col.a = 0;
        imgFade.color = col;

        m_ScalePopupOriginal = m_Popup.transform.localScale;

        m_Popup.transform.localScale = Vector3.zero;
        m_PopupPositionForeground = m_Popup.transform.position;
        m_PopupPositionBackground = new Vector3(m_ImgFade.transform.position.x, m_ImgFade.transform.position.y - 2000, m_ImgFade.transform.position.z);
        Vector3 pos = m_PopupPositionBackground;
        m_Popup.transform.position = pos;
        m_ImgFade.transform.position = pos;
    }

}
