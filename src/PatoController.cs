/*
 * Keeps the duck character riding on the car and drives its Animator parameters. While followCar
 * is set, each frame copies the car's position, plus the vertical offset it started with, and the
 * car's rotation. A downward raycast remembers the height of the last surface tagged "floor".
 * Crash stops the following, drops the duck to that height and hides it after 1.5 seconds.
 * visibleCharacter shows it again and restarts the following.
 */
using UnityEngine;

public class PatoController : MonoBehaviour {
	
	public Animator PatoAnimator;
	public Transform carPocoyo;
	private float speed;
	float offsetY;
	bool followCar;
	bool statusVisible;
	RaycastHit hit;
	float pointFloor;
	// Use this for initialization
	void Start () {
		// The starting local height is read before the raise below, so it is the offset kept above
		// the car.
		offsetY = transform.localPosition.y;
		followCar = true;
		transform.position = new Vector3 (transform.position.x, transform.position.y + 350, transform.position.z);//posicion para esconderlo
		hit = new RaycastHit ();
	}

	// Update is called once per frame
	void Update () {
		if (followCar) {
			transform.position = new Vector3 (carPocoyo.transform.position.x, carPocoyo.transform.position.y + offsetY, carPocoyo.position.z);
			transform.rotation = carPocoyo.rotation;
		}

		// The ray reaches 100 units down on any layer; hits on other tags leave pointFloor at its
		// last value, which starts at 0.
		if (Physics.Raycast (transform.position, Vector3.down, out hit, 100))
		{
			if(hit.transform.tag =="floor")
			{
				pointFloor = hit.point.y;
			}
			Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.down) * 100, Color.red);
		}
	}

	/// <summary>
	/// Sets the passenger count and the front or back pose, and marks the duck visible so
	/// changePositionCar updates it again.
	/// </summary>
	public void visibleCharacter (bool value,int numCharacteres,string position){
		
		this.gameObject.SetActive(value);
		
		PatoAnimator.SetInteger ("CharacteresInCar", numCharacteres);
		statusPosition (position);

		followCar = true; //vuelvo a seguir el carro
		CancelInvoke ("ShowPato");
		statusVisible = true;

	}
	//salto
	public void Jump(int _CharacteresInCar){

		// Jump, endJump and Crash all clear Pose first, so a running pose never overlaps these
		// states.
		endTimePose ();
		PatoAnimator.SetBool ("Jump",true);
		PatoAnimator.SetInteger ("CharacteresInCar", _CharacteresInCar);
	}
	//acabo de saltar
	public void endJump(string position,int _characteresInCar){
		endTimePose ();
		statusPosition (position);
		PatoAnimator.SetBool ("Jump",false);
		PatoAnimator.SetInteger ("CharacteresInCar", _characteresInCar);
	}
	//chocar
	public void Crash(){
		PatoAnimator.SetBool ("Front", false);
		PatoAnimator.SetBool ("Back", false);
		PatoAnimator.SetBool ("Crash",true);
		endTimePose ();
		followCar = false; //no seguir el carro 
		Invoke ("hidePato",1.5f);
		// The duck is dropped to the last floor height recorded by Update, since it no longer
		// follows the car.
		transform.position = (new Vector3 (transform.position.x,pointFloor,transform.position.z));
	}

	public void hidePato(){
		PatoAnimator.SetBool ("Crash",false);
		this.gameObject.SetActive(false);
		statusVisible = false;
		
	}
	//cambiar la posicion del Carro
	public void changePositionCar(int _characteresInCar){
		// Passenger-count changes are ignored while the duck is hidden after a crash.
		if (statusVisible) {
			PatoAnimator.SetInteger ("CharacteresInCar", _characteresInCar);
		}
	}
	//delante o detras
	public void statusPosition (string _status)
	{
		// Any value other than "Front", including null, selects the back pose; the two bools are
		// always set opposite.
		if (_status == "Front") {
			PatoAnimator.SetBool ("Front", true);
			PatoAnimator.SetBool ("Back", false);
		} 
		else {
			PatoAnimator.SetBool ("Back", true);
			PatoAnimator.SetBool ("Front", false);
		}
	}

	//pose
	public void posePato(int typePose){
		PatoAnimator.SetBool ("Pose",true);
		PatoAnimator.SetInteger ("NumPose",typePose);
	}
	public void endTimePose(){
		PatoAnimator.SetBool ("Pose",false);
	}

	//velocidad de la animacion
	public void setSpeed(float _value){
		// Speed is only set while the Animator is active and enabled, e.g. not while the duck is
		// hidden.
		if (PatoAnimator.isActiveAndEnabled) {
			PatoAnimator.speed = _value;
		}
	}

	public AnimatorStateInfo getCurrentBase()
	{
		return PatoAnimator.GetCurrentAnimatorStateInfo (0);
	}

}
