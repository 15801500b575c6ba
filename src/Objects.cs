/*
 * Hides a pickup's contents with a particle burst and turns its collider off, then restores both
 * five seconds later; detectObject makes repeated calls do nothing until then.
 */
using UnityEngine;

public class Objects : MonoBehaviour {

	public GameObject containerObjects; 
	public ParticleSystem particles;
	private bool detectObject = false;
	// Use this for initialization
	void Start () {
			
	}

	public void destroyObject(){
		if(!detectObject){
			detectObject = true;
			particles.gameObject.SetActive(true);
			particles.Play ();
			this.GetComponent<Collider>().enabled= false;
            containerObjects.SetActive (false);
            Invoke ("showContainer", 5);
		}
	}

	void showContainer(){
		this.GetComponent<Collider>().enabled = true;
		// On restore the object is also moved to world position (1, 1, 1).
		this.transform.position = Vector3.one;
        containerObjects.SetActive (true);
		detectObject= false;
	}

	public bool getStatusGameObject(){
		return detectObject;
	}


}
