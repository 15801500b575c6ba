/*
 * Queues delayed SendMessage calls to game objects so they can be paused or cancelled together.
 * GetInstance creates a host object that survives scene loads on first use. Each frame, unless
 * paused, Update counts every entry's delay down by the frame time, then sends the message and
 * removes the entry once the delay reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SInvokeManager : MonoBehaviour {
	public struct mapInvoke{
		public string method;
		public float delay;
		public GameObject parent;
		public object[] parameters;

		public mapInvoke(GameObject parent, string method, float delay, object[] parameters = null){
			this.method = method;
			this.delay = delay;
			this.parent = parent;
			this.parameters = parameters;
		}

		public mapInvoke setDelay(float delay){
			this.delay = delay;
			return this;
		}
	}
	private List<mapInvoke> m_ListInvoke;
	private bool m_UpdateInvoke = true;

	private static SInvokeManager instance = null;
	
	public static SInvokeManager GetInstance() {
		if(instance == null) {
			GameObject container = new GameObject("SInvokeManager");
			DontDestroyOnLoad(container);	
			instance = container.AddComponent<SInvokeManager>();
		}
		return instance;
	}

	void Awake(){
		m_ListInvoke = new List<mapInvoke>();
	}

	public void invokeMethod(GameObject parent, string method, float delay, object[] parameters = null) {
		m_ListInvoke.Add (new mapInvoke(parent, method, delay, parameters));
	}
	public void cancelInvoke(string method, DataGame.powerUpType type) {
		// Entries with this method name must carry a powerUpType as their first parameter, because
		// it is cast without a check.
		for (int i = m_ListInvoke.Count - 1; i > -1; --i){
			if(m_ListInvoke[i].method.CompareTo(method)==0){
				if(type == ((DataGame.powerUpType)m_ListInvoke[i].parameters[0]))
					m_ListInvoke.RemoveAt(i);
			}
		
		}
	}
	public void cancelInvoke() {
		m_ListInvoke.Clear ();
	}
	public void pauseInvoke(){
		m_UpdateInvoke = false;
	}
	
	public void resumeInvoke(string method = ""){
		m_UpdateInvoke = true;
	}

	private void callMethod(mapInvoke map) {
		GameObject parent =  map.parent;
		// Messages to destroyed objects are dropped, and the parameters array reaches the receiver
		// as a single argument.
		if (parent!=null)
			parent.SendMessage (map.method, map.parameters);
	}

	void Update () {
		if (m_UpdateInvoke && m_ListInvoke!=null && m_ListInvoke.Count>0) {
			for (int i = m_ListInvoke.Count - 1; i > -1; --i){
				float delay = m_ListInvoke [i].delay;
				delay -= Time.deltaTime;
				if (delay <= 0) {
					callMethod(m_ListInvoke[i]);
					m_ListInvoke.RemoveAt(i);
				}
				else{
					// mapInvoke is a struct, so setDelay changes a copy that has to be written
					// back into the list. Looping backward keeps RemoveAt from skipping entries.
					m_ListInvoke[i] = m_ListInvoke[i].setDelay(delay);
				}
			}
		}
	}
}
