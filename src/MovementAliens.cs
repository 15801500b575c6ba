/*
 * Drives a chasing alien group along the terrain behind the player's car, warning and playing
 * tension sounds when it gets close. FixedUpdate raycasts down to the terrain layer to align and
 * ground the aliens, then moveAliens advances them, keeps them inside a window around the car and
 * toggles the warning and sounds. It ends by calling changeStateAliens, which switches between
 * catching up and holding speed. The flags sfxAliens and stopAliens make sure each sound start or
 * stop happens once per crossing of warningDistance. The car and intro code call carCollision,
 * endIntro and the velocity setters from outside.
 */
using UnityEngine;

public class MovementAliens : MonoBehaviour
{
		//Aliens
		public GameObject car;
		public GameObject particles;
		[Header("WarningA Aliens")]
		public UIWarningAlien warningScript;

		public MovementCamera cameraScript;

		/// <summary>
		/// Catching up (AS_ARRIVING_CAR) versus holding pace near the car (AS_KEPPING_SPEED); as
		/// the enum's first value, AS_ARRIVING_CAR is the state a new component starts in.
		/// </summary>
		enum AliensState
		{
				AS_ARRIVING_CAR,
				AS_KEPPING_SPEED
		}
	
	
		private AliensState state;
		private float timerToUp;
		private bool isStop;
		private RaycastHit hit;
		private LayerMask layerMask;
		//Movement
		public float velocityAliens = 20;
		public float incSpeed = 0.5f;
		public float maxDangerDistancia = 300;
		public float minDangerDistance = 10;
		public float maxVelocity = 65;
		public float timeToUpVelocity = 1;
		public float movementXInJump = 1;
		public bool followAliens = true;
		public float warningDistance = 50;
		private bool showIntro;
		private bool sfxAliens;
		private bool stopAliens;

		private TypeSound[] SoundSFX = new[] {
				TypeSound.TS_SFX_ALIENS_1,
				TypeSound.TS_SFX_ALIENS_2,
				TypeSound.TS_SFX_ALIENS_3,
				TypeSound.TS_SFX_ALIENS_4,
				TypeSound.TS_SFX_ALIENS_5
		};
	
		/// <summary>
		/// Runs on first activation, so when Awake deactivated the object for the intro, this runs
		/// only after endIntro reactivates it.
		/// </summary>
		void Start ()
		{
				layerMask = 1 << LayerMask.NameToLayer ("terrain");
				hit = new RaycastHit ();
				timerToUp = timeToUpVelocity;
				if (followAliens) {
						isStop = false;
						gameObject.SetActive (true);

				} else {
						isStop = true;
						gameObject.SetActive (false);
				}
		}

		void Awake ()
		{
				if (permanentVariables.GetInstance ().showIntro) {
						gameObject.SetActive (false);
				}
		}

		public void carCollision ()
		{
				// During the intro the aliens are hidden; otherwise they stay visible but
				// FixedUpdate stops moving them. The collider is disabled in both cases so the car
				// cannot collide again.
				showIntro = permanentVariables.GetInstance ().showIntro;
				if (showIntro) {
						gameObject.SetActive (false);
				} else {
						isStop = true;
				}
				GetComponent<Collider> ().enabled = false;
				warningScript.StopWarning ();

				SSoundManager.GetInstance ().stopTension ();
				SoundStop ();
				stopParticles ();
		}

		private void stopParticles ()
		{
				SSoundManager.GetInstance ().playSoundFX (TypeSound.TS_LAUGHTER);
				ParticleSystem[] pss = particles.GetComponentsInChildren<ParticleSystem> ();
			
				for (int i = 0; i < pss.Length; i++) {
						if (pss [i].name == "Alien01") {
								// Live particles of the emitter named Alien01 get a quarter of
								// their remaining lifetime, so they fade out quickly. StopEmitting
								// lets the existing particles of every emitter finish rather than
								// clearing them.
								ParticleSystem.Particle[] praticles = new ParticleSystem.Particle[pss [i].main.maxParticles];
				
								int length = pss [i].GetParticles (praticles);
				
								for (int j = 0; j < length; j++) {
										praticles [j].remainingLifetime = praticles [j].remainingLifetime * 0.25f;
								}
								pss [i].SetParticles (praticles, length);
								pss [i].Stop (true, ParticleSystemStopBehavior.StopEmitting);
						} else {
								pss [i].Stop (true, ParticleSystemStopBehavior.StopEmitting);
						}
				}
		}

		private void rotateAliens ()
		{
				Quaternion newRot = Quaternion.FromToRotation (this.transform.up, hit.normal) * this.transform.rotation;
				// In FixedUpdate, Time.deltaTime is the fixed step, so with 0.02 s each step
				// closes 30% of the gap to the surface-aligned rotation.
				transform.rotation = Quaternion.Lerp (transform.rotation, newRot, Time.deltaTime * 15);
		}

		private void moveAliens ()
		{
				transform.position += transform.right * Time.deltaTime * velocityAliens;
		
				float distance = Vector3.Distance (car.transform.position, transform.position);
		
				// Snaps aliens that fell too far behind to half the danger distance behind the
				// car: with 300 and the car at x 1000 they jump to x 850. They are also never
				// allowed more than 20 units ahead of the car.
				if (distance > maxDangerDistancia) {
						transform.position = new Vector3 (car.transform.position.x - maxDangerDistancia / 2, transform.position.y, transform.position.z);
				} else if (transform.position.x >= car.transform.position.x + 20) {
						transform.position = new Vector3 (car.transform.position.x + 20, transform.position.y, transform.position.z);
				}
				
				// Farther than warningDistance behind: stop the warning and sounds and re-arm
				// sfxAliens. Since sfxAliens starts false, the alien sound first plays only after
				// they have been outside that distance once.
				if (car.transform.position.x - transform.position.x > warningDistance) {
						warningScript.StopWarning ();
						SoundStop ();
						sfxAliens = true;
				} else {
						warningScript.StartWarning ();
						SoundSFXAliens ();
						ShowEscapaTuto ();
				}
				changeStateAliens ();
		}

		private void SoundSFXAliens ()
		{
				if (sfxAliens) {
						sfxAliens = false;
						int index = Random.Range (0, SoundSFX.Length);
						SSoundManager.GetInstance ().playSoundFX (SoundSFX [index]);
						SSoundManager.GetInstance ().playTension ();
						// Marks sounds as playing so SoundStop stops them only once.
						stopAliens = true;
				}
		}

		private void SoundStop ()
		{
				if (stopAliens) {
						SSoundManager.GetInstance ().stopSoundSFX ();
						SSoundManager.GetInstance ().stopTension ();
						stopAliens = false;
				}
		}

		public int getDistance ()
		{
				return (int)Vector3.Distance (car.transform.position, transform.position);
		}

		public int getVelocity ()
		{
				return (int)velocityAliens;
		}

		public int getMaxVelocity ()
		{
				return (int)maxVelocity;
		}

		public void setMaxVelocity (int max)
		{
				// Adds the argument instead of assigning it, with a floor of 65: a max of 65 and a
				// call with -10 gives 55, which is raised back to 65.
				maxVelocity += max;
		
				if (maxVelocity < 65) {
						maxVelocity = 65;
				}
		}

		public void changeVelocityAliensInCarJump (float vel)
		{
				// Only applies while holding pace. The jump speed is capped at maxVelocity, and
				// values of 30 or less are ignored.
				if (state == AliensState.AS_KEPPING_SPEED) {
						if (vel > maxVelocity) {
								vel = maxVelocity;
						}
			
						if (vel > 30) {
								velocityAliens = vel + movementXInJump;
						}
				}
		}

		private void changeStateAliens ()
		{
				float distance = Vector3.Distance (car.transform.position, transform.position);
				if (state != AliensState.AS_ARRIVING_CAR) {
						if (state == AliensState.AS_KEPPING_SPEED) {
								// While holding pace, speed rises by incSpeed every
								// timeToUpVelocity seconds. Falling beyond minDangerDistance
								// resets the timer, raises speed to at least 60 and returns to
								// catching up.
								timerToUp -= Time.deltaTime;
				
								if (timerToUp <= 0) {
										velocityAliens += incSpeed;
										timerToUp = timeToUpVelocity;
								}
				
								if (distance > minDangerDistance) {
										timerToUp = timeToUpVelocity;
										if (velocityAliens < 60) {
												velocityAliens = 60;
										}
										state = AliensState.AS_ARRIVING_CAR;
								}
						}
				} else {
						// While catching up, speed grows by incSpeed every physics step until it
						// reaches maxVelocity. Reaching the car sets it to maxVelocity - 5, which
						// is 60 at the default 65.
						if (velocityAliens < maxVelocity) {
								velocityAliens += incSpeed;
						}
			
						if (distance <= minDangerDistance) {
								velocityAliens = maxVelocity - 5;
								state = AliensState.AS_KEPPING_SPEED;
						}
				}
		}

		void FixedUpdate ()
		{
				if (!isStop) {
						Vector3 direction = transform.TransformDirection (Vector3.down);
						// The ray points along the aliens' own down axis, up to 500 units, against
						// the terrain layer only. When they are more than 1 unit above the hit
						// point they are placed 3 above it, so ground at y 10 puts them at y 13.
						if (Physics.Raycast (transform.position, direction, out hit, 500.0f, layerMask.value)) {
								rotateAliens ();

								if (hit.distance > 1) {
										transform.position = new Vector3 (transform.position.x, hit.point.y + 3, transform.position.z);
								}
						}
						moveAliens ();
				}
		}

		public void endIntro ()
		{
				if (followAliens) {
						isStop = false;
						gameObject.SetActive (true);
				}
		}

		private void ShowEscapaTuto ()
		{
				// The flag is set before opening, so this tutorial opens only once per save state.
				if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.ESCAPA) == 0)
				{                       
					SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.ESCAPA;
					UITutorial.instance.Open(TutorialData.TutorialFlag.ESCAPA);
				}
		}
}
