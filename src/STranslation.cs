/*
 * On Start, hands this object's Text component and the lowercased m_NameProperty key to
 * Translation.
 */
using UnityEngine;
using UnityEngine.UI ;

public class STranslation : MonoBehaviour
{
	[System.Serializable]
	public enum Scene{ N_NONE = 0, N_INTRO, N_MAIN, N_WORKSHOP, N_PLAY,} 
	[System.Serializable]
	public enum Nodes{ N_SKILL = 0 } 
	[System.Serializable]
	public struct SceneValue 
	{
		public STranslation.Scene scene ;
		public string value;

	} ;

	[System.Serializable]
	public struct NodesValue 
	{
		public STranslation.Nodes node;
		public string value;
		
	} ;

	public string m_NameProperty;
	public SceneValue m_Scene;
	public NodesValue[] m_Node;
	
    void Start()
    {
		initTranslate() ;
	}

	private void initTranslate()
	{
		Text text = GetComponent<Text>() ; 
		Translation.GetInstance().getString(text, m_NameProperty.ToLower());  
	}

	public void resetTranslate()
    {
		initTranslate() ;
    }

    /// <summary>
    /// Uses the given key without storing it, so a later resetTranslate goes back to
    /// m_NameProperty.
    /// </summary>
    public void setTranslate(string name)
    {
		Text text = GetComponent<Text>() ; 
		Translation.GetInstance().getString(text, name.ToLower());
	}

}
