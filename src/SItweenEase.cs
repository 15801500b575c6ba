/*
 * Demonstrates an iTween easing curve: on Start it creates one sphere per variant of the chosen
 * ease family and moves each 50 units along x over m_TimeToFinish seconds, using the chosen loop
 * mode.
 */
using UnityEngine;
using System.Collections;

public class SItweenEase : MonoBehaviour
{
	/// <summary>
	/// Each value is the index in NamesEase of the family's first name. Families with in, out and
	/// in-out variants step by 3, while linear and spring have one name each.
	/// </summary>
	public enum EaseType {

		ET_QUAD 	= 0,
		ET_CUBIC 	= 3,
		ET_QUART 	= 6,
		ET_QUINT 	= 9,
		ET_SINE		= 12,		
		ET_EXPO		= 15,
		ET_CIRC		= 18,
		ET_LINEAR	= 21,
		ET_SPRING	= 22,
		ET_BOUNCE	= 23,
		ET_BACK		= 26,
		ET_ELASTIC	= 29,
		ET_PUNCH	= 32,
	};

	public enum LoopType {

		LT_NONE = 0,
		LT_LOOP,
		LT_PINGPONG, };

	public SItweenEase.EaseType m_EaseType;
	public SItweenEase.LoopType m_LoopType;
	public float m_TimeToFinish;
	
	private GameObject[] m_ArrayGameObject;
	
	private string[] NamesEase = new string[]{ 
		
		"easeInQuad"  
		,"easeOutQuad"
		,"easeInOutQuad"
		
		,"easeInCubic"
		,"easeOutCubic"
		,"easeInOutCubic"

		,"easeInQuart"
		,"easeOutQuart"
		,"easeInOutQuart"

		,"easeInQuint"
		,"easeOutQuint"
		,"easeInOutQuint"

		,"easeInSine"
		,"easeOutSine"
		,"easeInOutSine"

		,"easeInExpo"
		,"easeOutExpo"
		,"easeInOutExpo"

		,"easeInCirc"
		,"easeOutCirc"
		,"easeInOutCirc"

		,"linear"
		,"spring"

		,"easeInBounce"
		,"easeOutBounce"
		,"easeInOutBounce"

		,"easeInBack"
		,"easeOutBack"
		,"easeInOutBack"

		,"easeInElastic"
		,"easeOutElastic"
		,"easeInOutElastic"

		,"punch"
	};
	
	private string[] NameLoop = 
	{

		"none", 
		"loop", 
		"pingPong",
	};
	
	void Start()
	{
		int iSpawnObject = 0 ;
		// Single-variant types get one sphere and the others three, one per variant; ET_CUBIC (3)
		// uses names 3, 4 and 5, which are easeInCubic, easeOutCubic and easeInOutCubic.
		if( m_EaseType == EaseType.ET_LINEAR ||
		   m_EaseType == EaseType.ET_SPRING 	||
		   m_EaseType == EaseType.ET_PUNCH)
		{iSpawnObject = 1 ; }
		else{ iSpawnObject = 3 ;}
		
		m_ArrayGameObject =  new GameObject[iSpawnObject] ;
		
		for(int iCount = 0 ; iCount < iSpawnObject ; iCount++)
		{
			m_ArrayGameObject[iCount]  	= GameObject.CreatePrimitive(PrimitiveType.Sphere) ;
			// Spheres start at x -25 and are stacked at y 0, 2 and 4.
			m_ArrayGameObject[iCount].transform.position = new Vector3(-25,iCount *2,10) ;
            Hashtable args      = new Hashtable();
			args.Add("x",50.0f) ;
			args.Add("time",m_TimeToFinish) ;
			args.Add("looptype",NameLoop[(int)m_LoopType]) ;
			args.Add("easetype",NamesEase[(int)m_EaseType + iCount]) ;
			iTween.MoveBy(m_ArrayGameObject[iCount], args);
			Debug.Log("Ease Type " + NamesEase[(int)m_EaseType + iCount]) ;
		}
	}
}
