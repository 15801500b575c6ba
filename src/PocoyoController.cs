/*
 * Sets the Pocoyo character's Animator parameters for jumping, landing front or back, crashing,
 * posing and animation speed. Jump, landing and crash first clear Pose.
 */
using UnityEngine;

public class PocoyoController : MonoBehaviour {

	public Animator PocoyoAnimator;
	public MovementCar CarPocoyo;
	public Transform carPocoyo;
	private float speed;
	float offsetY;
	bool followCar = true;
	

	// Use this for initialization
	void Awake () {
		offsetY = transform.localPosition.y;
		followCar = true;
	}
	//salta el pocoyo
	public void Jump(){
		endTimePose ();
		PocoyoAnimator.SetBool ("Jump",true);
	}
	//acabo de saltar
	public void endJump(string position){
		endTimePose ();
		statusPosition (position);
		PocoyoAnimator.SetBool ("Jump",false);
	}
	//chocar
	public void Crash(){
		endTimePose ();
		PocoyoAnimator.SetBool ("Crash",true);
	}
	//pose de Pocoyo
	public void posePocoyo(int typePose){
		PocoyoAnimator.SetBool ("Pose",true);
		PocoyoAnimator.SetInteger ("NumPose",typePose);
	}
	public void endTimePose(){
		PocoyoAnimator.SetBool ("Pose",false);
	}
	//detecta si pocoyo esta enfrente o detras del carro
	void statusPosition (string _status)
	{
		// Any value other than "Front" selects the back pose; the Front and Back bools are always
		// set opposite.
		if (_status == "Front") {
			PocoyoAnimator.SetBool ("Front", true);
			PocoyoAnimator.SetBool ("Back", false);
		} 
		else {
			PocoyoAnimator.SetBool ("Back", true);
			PocoyoAnimator.SetBool ("Front", false);
		}
	}

	/// <summary>
	/// Clears only the Crash flag; theValue is not read.
	/// </summary>
	public void startRunAnimation(float theValue){
		PocoyoAnimator.SetBool("Crash", false);
	}

	//velocidad de la animacion
	public void setSpeed(float _value){
		PocoyoAnimator.speed = _value;
	}

	public AnimatorStateInfo getCurrentBase()
	{
		return PocoyoAnimator.GetCurrentAnimatorStateInfo (0);
	}
}
