/*
 * Keeps Elly riding on the car and drives her Animator. Each frame she copies the car's position,
 * raised by her starting local height, and its rotation, and records the height of any "floor"
 * below her. Crash stops that following, drops her to the recorded floor and hides her after 1.5
 * seconds; visibleCharacter shows her again and resumes following.
 */
using UnityEngine;

public class EllyController : MonoBehaviour {

	public Animator EllyAnimator;
	public Transform carPocoyo;
	/// <summary>
	/// Her local height at Start, used each frame as her height above the car's position.
	/// </summary>
	float offsetY;
	bool followCar;
	RaycastHit hit;
	/// <summary>
	/// Height of the last "floor" hit within 100 units below her; a missed ray keeps the old value,
	/// and it stays 0 until one is hit.
	/// </summary>
	float pointFloor;

	void Start () {
		offsetY = transform.localPosition.y;
		followCar = true;
		transform.position = new Vector3 (transform.position.x, transform.position.y + 350, transform.position.z);//posicion para esconderla
		hit = new RaycastHit ();
	}

	void Update () {
		if (followCar) {
			transform.position = new Vector3 (carPocoyo.position.x, carPocoyo.position.y + offsetY, carPocoyo.position.z);
			transform.rotation = carPocoyo.rotation;
		}

		// guarda el suelo que tiene debajo, donde aterriza cuando se cae
		if (Physics.Raycast (transform.position, Vector3.down, out hit, 100) && hit.transform.tag == "floor")
			pointFloor = hit.point.y;
	}

	public void visibleCharacter (bool value, string position){
		this.gameObject.SetActive(value);
		statusPosition (position);
		followCar = true; //vuelve a seguir el carro
	}
	//salto
	public void Jump(){
		endTimePose ();
		EllyAnimator.SetBool ("Jump", true);
	}
	//acaba de saltar
	public void endJump(string position){
		endTimePose ();
		statusPosition (position);
		EllyAnimator.SetBool ("Jump", false);
	}
	//chocar: se cae al suelo y se esconde
	public void Crash(){
		EllyAnimator.SetBool ("Front", false);
		EllyAnimator.SetBool ("Back", false);
		EllyAnimator.SetBool ("Crash", true);
		endTimePose ();
		followCar = false;
		Invoke ("hideElly", 1.5f);
		// This only holds because followCar was cleared above; otherwise Update would move her
		// back onto the car next frame.
		transform.position = new Vector3 (transform.position.x, pointFloor, transform.position.z);
	}

	void hideElly(){
		EllyAnimator.SetBool ("Crash", false);
		this.gameObject.SetActive(false);
	}
	//delante o detras
	void statusPosition (string _status){
		// Any value other than "Front", null included, sets Back instead.
		EllyAnimator.SetBool ("Front", _status == "Front");
		EllyAnimator.SetBool ("Back", _status != "Front");
	}
	//pose
	public void poseElly(int typePose){
		EllyAnimator.SetBool ("Pose", true);
		EllyAnimator.SetInteger ("NumPose", typePose);
	}
	public void endTimePose(){
		EllyAnimator.SetBool ("Pose", false);
	}
	//velocidad de la animacion
	public void setSpeed(float _value){
		if (EllyAnimator.isActiveAndEnabled) {
			EllyAnimator.speed = _value;
		}
	}
}
