/*
 * Wraps iTween move, scale and fade calls by building their option Hashtables from typed
 * arguments. When a completion method name is given, iTween calls onComplete on this object, which
 * forwards that name and its arguments by SendMessage to a parent registered under the tweened
 * object's instance ID. Fades run as iTween.ValueTo on this object and feed updateFade, which
 * writes each value as alpha on the object last passed to iTweenFadeTo. GetInstance lazily creates
 * one persistent instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class STweenManager : MonoBehaviour 
{
	public enum EaseType
	{
		ET_QUAD_IN = 0,
		ET_QUAD_OUT,
		ET_QUAD_IN_OUT,
		ET_CUBIC_IN,
		ET_CUBIC_OUT,
		ET_CUBIC_IN_OUT,
		ET_QUART_IN,
		ET_QUART_OUT,
		ET_QUART_IN_OUT,
		ET_QUINT_IN,
		ET_QUINT_OUT,
		ET_QUINT_IN_OUT,
		ET_SINE_IN_,
		ET_SINE_OUT,
		ET_SINE_IN_OUT,
		ET_EXPO_IN,
		ET_EXPO_OUT,
		ET_EXPO_IN_OUT,
		ET_CIRC_IN,
		ET_CIRC_OUT,
		ET_CIRC_IN_OUT,
		ET_LINEAR,
		ET_SPRING,
		ET_BOUNCE_IN,
		ET_BOUNCE_OUT,
		ET_BOUNCE_IN_OUT,
		ET_BACK_IN,
		ET_BACK_OUT,
		ET_BACK_IN_OUT,
		ET_ELASTIC_IN,
		ET_ELASTIC_OUT,
		ET_ELASTIC_IN_OUT,
		ET_PUNCH
	}
	
	/// <summary>
	/// Completion record passed to iTween and handed back to onComplete: the message name, the
	/// tweened object's instance ID, the message arguments and the parent that receives them.
	/// </summary>
	public struct Parameters
	{
		public string method;
		public int id;
		public object[] parameters;
		public GameObject parent;
	}
	
	private static STweenManager instance = null;
	private GameObject m_ObjectToFade = null;
	
	/// <summary>
	/// Indexed by the EaseType value, so both lists must keep the same order and length, 33 entries
	/// each; e.g. ET_LINEAR is 21 and maps to "linear".
	/// </summary>
	private String[] NamesEase = new String[] {
		"easeInQuad",
		"easeOutQuad",
		"easeInOutQuad",
		"easeInCubic",
		"easeOutCubic",
		"easeInOutCubic",
		"easeInQuart",
		"easeOutQuart",
		"easeInOutQuart",
		"easeInQuint" ,
		"easeOutQuint" ,
		"easeInOutQuint" ,
		"easeInSine" ,
		"easeOutSine" ,
		"easeInOutSine" ,
		"easeInExpo" ,
		"easeOutExpo" ,
		"easeInOutExpo" ,
		"easeInCirc" ,
		"easeOutCirc" ,
		"easeInOutCirc" ,
		"linear" ,
		"spring" ,
		"easeInBounce" ,
		"easeOutBounce" ,
		"easeInOutBounce" ,
		"easeInBack" ,
		"easeOutBack" ,
		"easeInOutBack" ,
		"easeInElastic" ,
		"easeOutElastic" ,
		"easeInOutElastic",
		"punch" 
	};
	
	/// <summary>
	/// Maps a tweened object's instance ID to the GameObject that receives its completion message;
	/// an entry stays until that object's next onComplete.
	/// </summary>
	private Dictionary<int, GameObject> m_ObjParent;
	
	public static STweenManager GetInstance()
	{
		if (instance == null) 
		{
			GameObject gameObject = new GameObject("STweenManager");
			GameObject.DontDestroyOnLoad(gameObject);
			instance = gameObject.AddComponent<STweenManager>();
		}	
			
		return instance; 
	}

	void Awake () 
	{
		m_ObjParent = new Dictionary<int, GameObject >();
	}
	
	public void iTweenMoveTo(GameObject gmo, Vector3 pos, float time, float delay, EaseType ease, bool isLocalPosition = false, GameObject parent = null, string method = null, object[] parameters = null, List<Vector3> path = null) 
	{
		// Only the first parent registered for an object is kept; a different parent passed while
		// an entry exists is ignored until onComplete removes it.
		if (parent && !m_ObjParent.ContainsKey(gmo.GetInstanceID())) 
		{
			m_ObjParent.Add(gmo.GetInstanceID(), parent);
		}
			
		Hashtable param = new Hashtable();
		param.Add("position", pos);
		param.Add("islocal", isLocalPosition);
		param.Add("time", time);
		param.Add("easetype", NamesEase[(int)ease]);
		param.Add("delay", delay);
		
		if (method != null) 
		{
			param.Add("oncomplete", "onComplete");
			param.Add("oncompletetarget", this.gameObject);
			
			Parameters tweenParam = new Parameters();
			tweenParam.method = method;
			tweenParam.id = gmo.GetInstanceID();
			// Copies the parent registered now, so the record keeps it even after the entry is
			// removed; with no entry, parent stays null.
			m_ObjParent.TryGetValue(tweenParam.id, out tweenParam.parent);
			if (parameters != null) 
			{
				tweenParam.parameters = parameters;
			}
			
			param.Add("oncompleteparams", tweenParam);
		}

		if (path != null && path.Count > 0) 
		{
			// Appends the target position as the last point of the caller's own list, which
			// changes that list; a null or empty list adds no path.
			path.Add (pos);
			param.Add ("path", path);
		}

		iTween.MoveTo(gmo, param);
	}
	
	public void iTweenScaleTo(GameObject gmo, Vector3 scale, float time, float delay = 0, GameObject parent = null, string method = null, object[] parameters = null) 
	{
		if (parent && !m_ObjParent.ContainsKey(gmo.GetInstanceID())) 
		{
			m_ObjParent.Add(gmo.GetInstanceID(), parent);
		}
			
		Hashtable param = new Hashtable();
		param.Add("scale", scale);
		param.Add("time", time);
		param.Add("delay", delay);
		
		if (method != null) 
		{
			param.Add("oncomplete", "onComplete");
			param.Add("oncompletetarget", this.gameObject);
			
			Parameters tweenParam = new Parameters();
			tweenParam.method = method;
			tweenParam.id = gmo.GetInstanceID();
			m_ObjParent.TryGetValue(tweenParam.id, out tweenParam.parent);
			if (parameters != null) 
			{
				tweenParam.parameters = parameters;
			}
			
			param.Add("oncompleteparams", tweenParam);
		}
		
		iTween.ScaleTo(gmo, param);
	}
		
	public void iTweenFadeTo(GameObject gmo, float from, float to, float time, GameObject parent = null, string method = null, object[] parameters = null) 
	{
		if (parent && !m_ObjParent.ContainsKey(gmo.GetInstanceID())) 
		{
			m_ObjParent.Add(gmo.GetInstanceID(), parent);
		}

		// Shared by every fade: a later iTweenFadeTo call points updateFade, including updates of
		// a fade still running, at the new object.
		m_ObjectToFade = gmo;
			
		Hashtable param = new Hashtable();
		param.Add("from", from);
		param.Add("to", to);
		param.Add("time", time);
		param.Add("easetype", "linear");
		param.Add("onupdate", "updateFade"); 
		param.Add("onupdateparams", gmo); 
		
		if (method != null) 
		{
			param.Add("oncomplete", "onComplete");
			param.Add("oncompletetarget", this.gameObject);
			
			Parameters tweenParam = new Parameters();
			tweenParam.method = method;
			tweenParam.id = gmo.GetInstanceID();
			m_ObjParent.TryGetValue(tweenParam.id, out tweenParam.parent);
			if (parameters != null) 
			{
				tweenParam.parameters = parameters;
			}
			
			param.Add("oncompleteparams", tweenParam);
		}
		
		// Runs on this manager's object rather than on gmo, so the updateFade callback is looked
		// up on this component.
		iTween.ValueTo(this.gameObject, param);
	}
	
	private void updateFade(float value) 
	{
		// Sets only the alpha of an Image and a Text on the object itself, keeping their colour
		// channels; children are not touched.
		Image image = m_ObjectToFade.GetComponent<Image>();
		if(image != null)
		{
			Color color = image.color;
			color.a = value;
			image.color = color;
		}
		
		Text text = m_ObjectToFade.GetComponent<Text>();
		if(text != null)
		{
			Color color = text.color;
			color.a = value;
			text.color = color;
		}
	}
	
	private void updateFadeOld(float value) 
	{
		//trasparencia
		foreach (Image image in m_ObjectToFade.GetComponentsInChildren <Image>()) 
		{
			Color color = image.color;
			color.a = value;
			image.color = color;
		} 
		
		foreach (Text text in m_ObjectToFade.GetComponentsInChildren <Text>()) 
		{
			Color color = text.color;
			color.a = value;
			text.color = color;
		} 
	}
	
	private void onComplete(Parameters param) 
	{
		// Removing the entry lets the same object register a parent again on its next tween. Each
		// tween keeps the parent it started with, so another tween of the same object still sends.
		m_ObjParent.Remove(param.id);
		// Invokes the named method on the stored parent with the parameters array as its single
		// argument, which is null when none were given.
		param.parent.SendMessage(param.method, param.parameters);
	}
}
