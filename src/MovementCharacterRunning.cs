/*
 * Drives one runner, either a character or the key (PR_KEY), across the terrain ahead of the car.
 * startRunning places it offsetCreation units ahead on X. Each FixedUpdate casts a ray down onto
 * the "terrain" layer, tilts the runner to the surface normal, holds it one unit above the ground
 * and moves it right while isFloor is set. A trigger on an obstacle or ramp sets isJump, and the
 * next physics step starts the Hop coroutine, which clears isFloor until it lands. The key variant
 * never jumps, ties its speed to DataGame's minSpeed and plays a random sound every five seconds
 * while it is on screen.
 */
using UnityEngine;
using System.Collections;

public enum playerRunning
{
	PR_POCOYO,
	PR_ELLY,
	PR_PATO,
	PR_KEY,
	PR_BOTH,
	PR_NONE = PR_POCOYO, // what AnimatorCharacteres reports for a car with no passenger
}

public class MovementCharacterRunning : MonoBehaviour {
	public playerRunning player;
	public float velocityCharacter = 35;
	public float offsetCreation = 100;
	bool isFloor = true;

	private Animator animator;
	private RaycastHit hit;
	private Rigidbody rigidBody;
	private bool isJump;

	private bool hopping = false;
	public float hopHeight = 1.25f;

	private TypeSound[] nameAngryAlien = {
		TypeSound.TS_ANGRY_HOLA,
		TypeSound.TS_ANGRY_BOMBA,
		TypeSound.TS_ANGRY_QUEJA,
		TypeSound.TS_ANGRY_RISA1,
		TypeSound.TS_ANGRY_RISA2,
		TypeSound.TS_ANGRY_YUJU
	};

	// Use this for initialization
	void Start () {
		hit = new RaycastHit ();
		animator = this.GetComponentInChildren<Animator> ();
		// Shifting 1 by the layer index makes a mask with only the terrain layer's bit set, so the
		// raycasts below ignore every other collider.
		layerMask = 1 << LayerMask.NameToLayer ("terrain");

		if (player == playerRunning.PR_KEY) {
			// The key runs 10 units slower than the minimum speed, e.g. minSpeed 50 gives 40;
			// FixedUpdate recomputes this every step so it follows later changes to minSpeed.
			velocityCharacter = DataGame.GetInstance().minSpeed - 10.0f;
			Debug.Log("PR_KEY velocityCharacter = " + velocityCharacter);

			// The first call runs at once and then every 5 seconds; AngrySounds only plays while
			// playSounds is set by the visibility callbacks.
			InvokeRepeating("AngrySounds",0,5);
		}

	}

	void AngrySounds()
	{
		if (!playSounds)
			return;

		// The integer overload of Random.Range excludes its upper bound, so group is 0 to 5 for
		// the six entries.
		int group = Random.Range(0,nameAngryAlien.Length);
		
		SSoundManager.GetInstance().playSoundFX(nameAngryAlien[group]);
	}

	bool isStarting;
	LayerMask layerMask;
	/// <summary>
	/// isStarting makes the next grounded FixedUpdate snap the runner to one unit above the hit
	/// point, whatever its current height.
	/// </summary>
	public void startRunning(Vector3 car){
		isStarting = true;
		isFloor = true;
		this.transform.position = new Vector3( car.x+offsetCreation, car.y, car.z);
	}

	void OnTriggerEnter(Collider collider)
	{
		if (player == playerRunning.PR_KEY)
			return;

		if ( collider.gameObject.tag == "obstacle" || collider.gameObject.tag == "ramps" || collider.gameObject.tag == "endRamps" ) {

			// A jump is only queued when an Animator was found, since FixedUpdate sets its Jump
			// parameter when it handles isJump.
			if (animator)
				isJump = true;
		}
	}

	/// <summary>
	/// Resets the grounded and hop flags before deactivating, so a reused runner starts on the
	/// floor and Hop's guard does not block its next jump.
	/// </summary>
	public void hidePlayerRunning(){
		isFloor = true;
		hopping = false;
		animator.SetBool ("Jump", false);
		if(player == playerRunning.PR_KEY)
			animator.SetBool ("Cry", false);
		this.gameObject.SetActive (false);
	}

	void rotateCharacter(){
		Quaternion targetRotation = Quaternion.FromToRotation (transform.up, hit.normal) * transform.rotation;
		// In FixedUpdate, Time.deltaTime is the fixed step, e.g. 0.02 * 30 = 0.6, so each step
		// covers 60% of the remaining turn toward the surface normal.
		transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation, Time.deltaTime * 30);
	}

	void moveCharacter(){
		transform.position += Vector3.right * Time.deltaTime * velocityCharacter;
	}

	/// <summary>
	/// A second call while a hop runs exits at once. timer goes from 0 to 1 over `time` seconds;
	/// the position is lerped toward dest with a sine arc on top that peaks at hopHeight when timer
	/// is 0.5 and returns to zero at 1.
	/// </summary>
	private IEnumerator Hop(Vector3 dest, float time)
	{
		if (hopping)
		{
			yield break;
		}
		hopping = true;
		Vector3 startPos = transform.position;
		float timer = 0f;
		while (timer <= 1f)
		{
			float height = Mathf.Sin (Mathf.PI * timer) * hopHeight;
			transform.position = Vector3.Lerp (startPos, dest, timer) + Vector3. up*height;
			timer += Time.deltaTime/time;
			yield return null;
		}
		isFloor = true;
		hopping=false;
		animator.SetBool ("Jump", false);
	}

	void FixedUpdate () {
		if (player == playerRunning.PR_KEY)
			velocityCharacter = DataGame.GetInstance().minSpeed - 10.0f;

		Vector3 up = transform.TransformDirection(Vector3.up);
		Vector3 d = transform.TransformDirection (Vector3.down);
		Debug.DrawRay (transform.position+ (up*0.5f), d * 500, Color.magenta); // the ray is also visible in the scene view
		// The ray starts half a unit above the pivot along the runner's up axis so it still hits
		// ground the pivot has sunk into.
		if (Physics.Raycast (transform.position+ (up*0.5f), d, out hit, 500, layerMask)) {

			rotateCharacter();

			if (isStarting) {
				isStarting = false;
				transform.position = new Vector3 (transform.position.x, hit.point.y +1.0f, transform.position.z);
			}
			else if(hit.distance>1 && isFloor ){
				transform.position = new Vector3 (transform.position.x, hit.point.y + 1.0f, transform.position.z);
			}
			
			// Horizontal movement only happens on the floor; during a hop, Hop's lerp carries the
			// runner forward instead.
			if(isFloor){
				moveCharacter();
			}

		}
		else
		{

		}

		if (isJump) {

			isJump = false;

			// Triggers jump animation in the character
			isFloor = false;
			animator.SetBool ("Jump", true);
			RaycastHit hitNew;
			// With nothing below the point ahead, the hop lands at the character's own height.
			if (!Physics.Raycast (new Vector3 (transform.position.x+20, transform.position.y, transform.position.z), d, out hitNew, 500, layerMask))
				hitNew.point = transform.position;
			// The hop lands 20 units ahead, at the height found under that point, and takes 0.45
			// seconds.
			Vector3 move = new Vector3 (transform.position.x + 20, hitNew.point.y, transform.position.z);
			StartCoroutine(Hop(move, 0.45f));

		}
	}

	bool playSounds;
	
	/// <summary>
	/// Unity sends this when a renderer on this object becomes visible to any camera; it enables
	/// the sounds and opens the matching tutorial.
	/// </summary>
	void OnBecameVisible()
	{
		playSounds = true;

		if(player == playerRunning.PR_KEY)
			ShowLLaveTuto();
		else
			ShowPersonajeTuto();
	}

	
	void OnBecameInvisible()
	{
		playSounds = false;
	}

	void ShowPersonajeTuto()
	{
		// Each tutorial is a bit flag in the saved state: it opens only while its bit is clear and
		// sets the bit first, so it opens once.
		if( (SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.PERSONAJE) == 0 )
		{
			SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.PERSONAJE;
			UITutorial.instance.Open(TutorialData.TutorialFlag.PERSONAJE);
		}
	}

	void ShowLLaveTuto()
	{
		if( (SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.LLAVE) == 0 )
		{
			SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.LLAVE;
			UITutorial.instance.Open(TutorialData.TutorialFlag.LLAVE);
		}
	}
}
