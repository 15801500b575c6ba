/*
 * Drives the player's car in a side-scrolling runner: each frame, Update casts a ray down from
 * centerMass into the shared `hit`, and nearly every other method reads it to decide jumps,
 * landings, ground sticking, rope grinding and pool slowdown. Start registers the car with scene
 * managers found by type, and adds this car's tuning values onto the shared DataGame instance.
 * Taps or the jump key jump near the ground, spin the car in the air, set a pose by swipe, recover
 * after a crash or push through pools. Landing is scored once per jump, from the accumulated spin
 * and final yaw. Trigger callbacks handle pools, character and key pickups, aliens (game over) and
 * obstacles, and timed steps run through Invoke with method-name strings, so renaming those
 * methods breaks the timers without a compile error.
 */
using System;
using UnityEngine;
using Endless2DTerrain;
using Firebase.Analytics;

public class MovementCar : MonoBehaviour
{
	/// <summary>
	/// The four wheel colliders are put into wheelColliderList in the same order as the four
	/// transforms in wheelTransformList, and the wheel loop pairs them by index.
	/// </summary>
	public WheelCollider WheelFrontLeft;
	public WheelCollider WheelBackLeft;
	public WheelCollider WheelFrontRight;
	public WheelCollider WheelBackRight;
	public Transform TransformFrontLeft;
	public Transform TransformBackLeft;
	public Transform TransformFrontRight;
	public Transform TransformBackRight;
	/// <summary>
	/// Axis transforms are turned to local yaw 0 or 180 depending on which way the car faces.
	/// </summary>
	public Transform axisFrontLeft;
	public Transform axisBackLeft;
	public Transform axisFrontRight;
	public Transform axisBackRight;
	/// <summary>
	/// Origin of the ground raycast; it is also re-aligned to the floor normal together with the
	/// body.
	/// </summary>
	public Transform centerMass;
	/// <summary>
	/// Read each frame for the distance meter (its x position) and for currentAngleY (its local
	/// yaw).
	/// </summary>
	public Transform carTransForm;
	/// <summary>
	/// Shifted to local z 0 when the car faces front and to 0.3 when it faces back.
	/// </summary>
	public Transform containerWheelColliders;
	public ParticleSystem particles;
	public ParticleSystem particlesRope;
	public ParticleSystem particlesRope_2;
	public MovementAliens aliensAnimation;
	public ParticleSystem particleMagnet;
	/// <summary>
	/// Landing dust burst, destroyed 0.3 s after it is spawned.
	/// </summary>
	private ParticleSystem currentParticle;
	public ParticleSystem particlesMud;
	public AudioClip AudioCarrito;
	public AudioClip AudioCarritoRampa;
	public AudioClip AudioCarritoTurbo;
	public MovementCamera containerCamera;
	public GameObject gameObjectMagnet;
	private AudioSource soundCarSelect;
	private DemoScene demoScene;
	private ManagerCharactersSound charactersSound;
	private UIGameVariables uiVariables;
	public GameObject particlesSpeed;
	/// <summary>
	/// Which way the car ended up facing at its last landing; it picks forward or backward jump
	/// combos and the side where new characters are shown.
	/// </summary>
	private enum carDirection
	{
		CD_FRONT,
		CD_BACK
	};

	[Space(20)]
	[Header("Car Features")]
	[Space(5)]
	public float rotateWheels = -0.25f;
	public float rotateWheelsAir = -0.1f;
	/// <summary>
	/// Delay in seconds before acelerateCar runs after crashing into an obstacle.
	/// </summary>
	public float timeTouchTrunk = 1f;
	/// <summary>
	/// Each tap inside a pool adds minSpeed / timeAcelrationPool to velocityPool, e.g. 28 / 14 = 2
	/// units per tap.
	/// </summary>
	public float timeAcelrationPool = 14f;
	public float incrementPoses = 1f;
	public bool stickingCarFloor = true;
	public bool rotationAxis = true;
	public bool rotateWheelsWithColliders = true;

	/// <summary>
	/// One of these is picked at random for each obstacle crash.
	/// </summary>
	TypeSound[] SoundCrashCar = new TypeSound[] { TypeSound.TS_CRASH_1,
													TypeSound.TS_CRASH_2,
													TypeSound.TS_CRASH_3,
													TypeSound.TS_CRASH_4,
													TypeSound.TS_CRASH_5 };
	private Vector3 rotationJump;
	/// <summary>
	/// Distance carried over from permanentVariables; it is added to the car's x position for the
	/// meter display.
	/// </summary>
	private int lastDistance;
	private bool canJump = true;
	/// <summary>
	/// Static, so it is shared by every instance; it counts ground jumps only, not ramp launches.
	/// </summary>
	static public int countJump = 0;
	/// <summary>
	/// A swipe counts as a pose only within timePose seconds of the touch start and only beyond
	/// distancePose pixels on one axis.
	/// </summary>
	private float timePose = 0.1f;
	private float distancePose = 100f;
	/// <summary>
	/// While true, the aliens are fed the car's x velocity each frame; it is set on every jump and
	/// cleared on landing.
	/// </summary>
	private bool isSetAliensVelocity;
	private ComboManager comboManager;
	/// <summary>
	/// The raycast result for the current frame, shared by almost every method here; rayCarToFloor
	/// must run first in Update so the others read fresh data.
	/// </summary>
	private RaycastHit hit = new RaycastHit();
	private Touch touchBegin;
	private Touch touchEnd;
	private float timePoseUpdate;
	private DataGame dataGame;
	/// <summary>
	/// Car yaw in degrees (0–360); the ranges 0–90 and 270–360 are treated as facing front, and
	/// everything else as facing back.
	/// </summary>
	private float currentAngleY = 0;
	/// <summary>
	/// Lerp rate for turning back upright: 4 while on the ground, or dataGame.speedBackRotationY
	/// once the input is released.
	/// </summary>
	private float speedRotationY = 4;
	/// <summary>
	/// Degrees spun during the current jump; landing scoring reads it and then resets it to 0.
	/// </summary>
	private float currentRotationCarY;
	private bool isCarRotateToInitialPosition;
	private bool isGameOver;
	private bool showIntro = true;
	private int numCharactersInCar;
	private carDirection currentPosition;
	/// <summary>
	/// Ray distances below this jump the car and distances above it start an air spin; a distance
	/// of exactly 2 does neither.
	/// </summary>
	private float distanceFloor = 2f;
	/// <summary>
	/// Time.time when the post-crash speed ramp started.
	/// </summary>
	private float recordTime;
	private Rigidbody rigidBody;
	/// <summary>
	/// One-frame requests: set by input or ramp detection, then consumed at the end of Update,
	/// where the force is applied.
	/// </summary>
	private bool JumpCar, jumpCarRamps = false;
	/// <summary>
	/// Largest ray distance seen while ascending; when the distance starts to shrink, the apex has
	/// passed.
	/// </summary>
	private float saveValueJump;
	/// <summary>
	/// True from take-off until the apex, and it blocks landing checks, floor alignment and
	/// sticking meanwhile.
	/// </summary>
	private bool Ascendent = false;
	private bool rotationCarX = false;
	private AnimatorCharacteres animatorCharacteres;
	/// <summary>
	/// Marks the car as airborne from take-off until the front-left wheel collider reports that it
	/// is grounded again.
	/// </summary>
	private bool backFloor;
	private bool keyDownPressed = false;
	/// <summary>
	/// Stops the same ramp end from launching the car again until the apex is passed.
	/// </summary>
	private bool endRamps = false;
	private float heightCarFloor;
	private WheelCollider[] wheelColliderList;
	private Transform[] wheelTransformList;
	private Objects objToDestroy;
	/// <summary>
	/// Set after a crash with no character left to drop; while it is set, speed is damped toward
	/// zero instead of controlled.
	/// </summary>
	private bool touchObjects = false;
	/// <summary>
	/// Armed at take-off so the landing handling in checkCarFloor runs once per jump.
	/// </summary>
	private bool animationParticles = false;
	private bool aceleration = false;
	/// <summary>
	/// While true, obstacles are destroyed on contact instead of crashing the car; it always moves
	/// together with the speed particles.
	/// </summary>
	private bool breakObstacles = false;
	/// <summary>
	/// Crash recovery state: the second tap while it is set restarts the car early.
	/// </summary>
	private bool collisionObstacles = false;
	private playerRunning characterOutCar;
	/// <summary>
	/// Yaw to ease back to after leaving a rope: 0 or 180, and -1 when unset.
	/// </summary>
	private float angleRope = -1;
	public GameObject Thrusters;
	/// <summary>
	/// Thruster pitch, 0 when the car faces front and 180 when it faces back; it also picks the
	/// ramp launch tilt.
	/// </summary>
	private int angleRotationThrusters;
	private bool startAceleration = false;
	private bool SoundBack = false;
	/// <summary>
	/// True while inside a pool trigger; velocity is then fixed to velocityPool along x.
	/// </summary>
	private bool decelerateObstacle = false;
	private float velocityPool;
	/// <summary>
	/// touchRope means the ray currently sees a rope; carInRope means the car is within 4 units of
	/// it and grinding.
	/// </summary>
	private bool touchRope = false;
	private bool carInRope = false;
	/// <summary>
	/// Enables the linear speed ramp in Update that follows a tap-recovered crash.
	/// </summary>
	private bool acelerateCarTouchTrunk;
	private int numTouchCollisionObstacle = 0;
	private bool soundGrind = false;
	/// <summary>
	/// Sign for the manual wheel spin: 1 when facing front and -1 when facing back.
	/// </summary>
	private float directionRotationWheels = 1;
	public float centerMassBack = -1f;
	public TerrainDisplayer terrain;
	/// <summary>
	/// Static count of ramp launches, shared across instances.
	/// </summary>
	public static int countRamps;
	/// <summary>
	/// Per-car tuning from here down is added onto shared DataGame values or passed to managers in
	/// Start.
	/// </summary>
	public float minSpeedCar = 0f;
	public float forceJump = 0f;
	public float valueRotationCar = 0f;
	public float timePowerUp_BulletTime = 0f;
	public float timePowerUp_Invencivility = 0f;
	public float timePowerUp_Magnetism = 0f;
	public float incrementVelocityPool = 0f;
	public float incrementNuts = 0f;
	public float acelerationTimeCar = 3f;

	void Start()
	{
		// DataGame is a shared instance, so the changes made below are seen by every script that
		// reads it.
		dataGame = DataGame.GetInstance();

		soundCarSelect = GetComponent<AudioSource>();
		soundCarSelect.clip = AudioCarrito;
		soundCarSelect.volume = SSoundManager.GetInstance().getVolumeFX();
        demoScene = FindObjectOfType<DemoScene>();
		charactersSound = FindObjectOfType<ManagerCharactersSound>();
		particlesSpeed.SetActive(false);
		uiVariables = FindObjectOfType<UIGameVariables>();
		lastDistance = permanentVariables.GetInstance().distance;

		comboManager = ComboManager.GetInstance();

		rigidBody = GetComponent<Rigidbody>();
		animatorCharacteres = GetComponent<AnimatorCharacteres>();


		wheelColliderList = new WheelCollider[] { WheelFrontLeft, WheelBackLeft, WheelFrontRight, WheelBackRight };
		wheelTransformList = new Transform[] { TransformFrontLeft, TransformBackLeft, TransformFrontRight, TransformBackRight };

		touchObjects = false;
		// The initial push uses minSpeed before this car's minSpeedCar is added; controlSpeed
		// rescales to the summed value from the first Update on.
		rigidBody.velocity = new Vector3(dataGame.minSpeed, 0, 0);

		// Physics.gravity is global, so this changes gravity for every rigidbody in the scene.
		Physics.gravity = new Vector3(0, -dataGame.forceDownImpulse, 0);

		showIntro = permanentVariables.GetInstance().showIntro;

		//Speed
		dataGame.minSpeed += minSpeedCar;
		
		// With the intro on, the car waits off-track at z -44 until endIntro moves it back and
		// starts the turbo; otherwise the start turbo and music begin at once.
		if (showIntro)
		{
 			transform.localPosition = new Vector3(0,0,-44);
		}
		else
		{
			startInvencibilityPowerSpeed(DataGame.powerUpType.PT_TURBO_START);
 			SSoundManager.GetInstance().playMusic();
		}

		// Must run after minSpeed has been increased, because the pool speed is derived from it.
		startVelocityPool();

		containerCamera.target = gameObject.transform;
		containerCamera.movementCar = this;

		ManagerCharacterRunning managerCharacter = FindObjectOfType<ManagerCharacterRunning>();
		managerCharacter.car = gameObject;

		aliensAnimation.car = gameObject;


		demoScene.car = gameObject;

		ManagerLevelMeters managerMeters = FindObjectOfType<ManagerLevelMeters>();
		managerMeters.car = gameObject;

		ManagerPowerUps managerPowerUps = FindObjectOfType<ManagerPowerUps>();
		managerPowerUps.car = gameObject;
		managerPowerUps.particlesMagnet = particleMagnet;

		Magnetism magnetism = FindObjectOfType<Magnetism>();

		BulletTime bulletTime = FindObjectOfType<BulletTime>();
		bulletTime.car = gameObject;

		// Only the vertical jump component gets this car's bonus; rotationCar likewise gets
		// valueRotationCar added rather than replaced.
		dataGame.forceJump = new Vector3(dataGame.forceJump.x, dataGame.forceJump.y + forceJump, dataGame.forceJump.z);
		dataGame.rotationCar += valueRotationCar;
		managerPowerUps.increment_BULLET = timePowerUp_BulletTime;
		managerPowerUps.increment_INVENCIVILITY = timePowerUp_Invencivility;
		managerPowerUps.increment_MAGNETISM = timePowerUp_Magnetism;
		managerPowerUps.thrusters = Thrusters;

		managerPowerUps.selectTuro();
		managerPowerUps.magnetism = gameObjectMagnet;
		magnetism.target = gameObjectMagnet;


		comboManager.setPointsMultiplier(incrementPoses);

		recollectNuts managerRecollectNuts = FindObjectOfType<recollectNuts>();
		managerRecollectNuts.setNutsMultiplier(incrementNuts);
	}

	/// <summary>
	/// Detects the apex: for ray distances 3, 6, 9, 8 the stored maximum grows to 9, and the
	/// reading of 8 ends the ascent and schedules the speed particles 0.7 s later.
	/// </summary>
	void keepValueJump()
	{
		if (Ascendent && hit.distance >= saveValueJump)
			saveValueJump = hit.distance;
		else if (Ascendent && hit.distance < saveValueJump)
		{
			Ascendent = false;
			endRamps = false;
			// Cancelling first keeps at most one pending activeSpeedInJump.
			CancelInvoke("activeSpeedInJump");
			Invoke("activeSpeedInJump", 0.7f);
		}
	}

	void activeSpeedInJump()
	{
		activeSpeedParticlesAndBreakObstacles(true);
	}

	/// <summary>
	/// Runs only when input is released and no rope is involved; it eases the car toward yaw 90
	/// (facing front) or 270 (facing back) with a slight 4° pitch, and it clears its flag only when
	/// currentAngleY lies within 0.01° of angleY − 90.
	/// </summary>
	void rotationCarToInitialPosition()
	{
		if (!keyDownPressed && isCarRotateToInitialPosition && !touchRope && !carInRope)
		{
			rotationCarX = false;

			float angleY = 0;

			if (!backFloor)
				speedRotationY = 4;

			// Animation Characters
			if ((currentAngleY >= 0 && currentAngleY <= 90) || (currentAngleY >= 270 && currentAngleY <= 360))
			{
				angleY = 90;
			}
			else
			{
				angleY = 270;
			}

			if (currentAngleY <= angleY - 90 + 0.01f && currentAngleY >= angleY - 90 - 0.01f)
			{
				 isCarRotateToInitialPosition = false;
			}
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(4, angleY, transform.rotation.z)), Time.deltaTime * speedRotationY);
		}
	}

	/// <summary>
	/// Turns the car so its up vector matches the floor normal, slowly (1.4 per second) when the
	/// floor is 5–35 units below and fast (15) when it is under 5; at exactly 5 or beyond 35 the
	/// rotation is left alone.
	/// </summary>
	void rotationCarWithFloor()
	{
		if (!JumpCar && !jumpCarRamps && !Ascendent)
			if (hit.distance > 5 && hit.distance < 35)
			{
				Quaternion calcQuaternionRotation = Quaternion.FromToRotation(transform.up.normalized, hit.normal.normalized) * transform.rotation;
				transform.rotation = Quaternion.Slerp(transform.rotation, calcQuaternionRotation, Time.deltaTime * 14f/10f);
				centerMass.rotation = Quaternion.Slerp(centerMass.rotation, calcQuaternionRotation, Time.deltaTime * 14f/10f);
			}
			else if (hit.distance < 5)
			{
				Quaternion calcQuaternionRotation = Quaternion.FromToRotation(transform.up.normalized, hit.normal.normalized) * transform.rotation;
				transform.rotation = Quaternion.Slerp(transform.rotation, calcQuaternionRotation, Time.deltaTime * 15);
				centerMass.rotation = Quaternion.Slerp(centerMass.rotation, calcQuaternionRotation, Time.deltaTime * 15);
			}

	}

	/// <summary>
	/// Esta función se ejecuta cuando la variable backFloor esta a true estas pasan de frente a dretra o viceversa en función de está me da la posición en la que debe de estar el
	/// player que cae segun el model
	/// </summary>
	void changeCharactersPosition()
	{
		// Reads currentRotationCarY, so checkCarFloor calls it before checkInvencibilityAndSpeed
		// resets that value.
		if ((currentAngleY >= 0 && currentAngleY <= 90) || (currentAngleY >= 270 && currentAngleY <= 360))
		{
			animatorCharacteres.endJump("Front");
			currentPosition = carDirection.CD_FRONT;
			Achieve.GetInstance().deactiveState("reverse");
			directionRotationWheels = 1;
		}
		else
		{
			animatorCharacteres.endJump("Back");
			currentPosition = carDirection.CD_BACK;
			Achieve.GetInstance().activeState("reverse");
			directionRotationWheels = -1;
		}

		Achieve.GetInstance().deactiveState("jumping");
		// Rounds the spin to half turns, rounding up when more than 130° of the last half turn was
		// done: 320° gives floor 1 plus 1 because 140 > 130, which gives 360; 310° gives 180.
		float counterValue = Mathf.Floor(currentRotationCarY / 180);

		if (currentRotationCarY % 180 > 130)
			counterValue++;

		Achieve.GetInstance().setCounterValue("degrees", 180 * counterValue);
	}

	public Vector3 getHitCar()
	{
		return hit.point;
	}

	/// <summary>
	/// Only called for ray distances between 1.1 and 2, so the offset is negative and pulls the car
	/// down toward a 1.1 clearance; at 1.5 the target lies 0.4 lower and is approached by Slerp.
	/// </summary>
	void stickingCar()
	{
		float calcValue = (1.1f - hit.distance);
		Vector3 newPos = new Vector3(transform.position.x, transform.position.y + calcValue, transform.position.z);
		transform.position = Vector3.Slerp(transform.position, newPos, Time.deltaTime * dataGame.stickingCarValue);
	}

	/// <summary>
	/// While spinning, the car turns at dataGame.rotationCar degrees per second, and the total is
	/// accumulated for landing scoring and sent to the combo display.
	/// </summary>
	void rotationCarXInAir()
	{
		if (rotationCarX)
		{
			isCarRotateToInitialPosition = true;
			float calcAmount = Time.deltaTime * dataGame.rotationCar;
			currentRotationCarY += calcAmount;
			transform.Rotate(transform.rotation.x, calcAmount, transform.rotation.z);

			// set Angle Thrusters

			if ((currentAngleY >= 0 && currentAngleY <= 90) || (currentAngleY >= 270 && currentAngleY <= 360))
			{
				angleRotationThrusters = 0;
			}
			else
			{
				angleRotationThrusters = 180;
			}

			comboManager.setDegrees((int)currentRotationCarY);
		}
	}

	void setVelocityToAliens()
	{
		if (isSetAliensVelocity)
			aliensAnimation.changeVelocityAliensInCarJump(rigidBody.velocity.x);
	}

	/// <summary>
	/// Scores a landing from the final yaw and the total spin. Yaw near 0/360 (under 40 or over
	/// 300) or between 130 and 210 is an upright landing; it is good when the spin is under 40 or
	/// over 160, and over 320 also grants a turbo. For example, a 350° spin landing at yaw 10 gives
	/// a good combo plus the turbo.
	/// </summary>
	void checkInvencibilityAndSpeed()
	{
		if (currentAngleY < 40 || currentAngleY > 300 || (currentAngleY < 210 && currentAngleY > 130))
		{
			if (currentRotationCarY < 40)
			{
				comboManager.setCombo(ComboEnum.CE_CAR_LAND_GOOD);
			}
			else if (currentRotationCarY > 160)
			{
				comboManager.setCombo(ComboEnum.CE_CAR_LAND_GOOD);
			}
			else
			{
				comboManager.setCombo(ComboEnum.CE_CAR_LAND_BAD);
			}

			if (currentRotationCarY > 320)
			{
				startInvencibilityPowerSpeed(DataGame.powerUpType.PT_TURBO_INVENCIBILITY_TURNCAR);
			}
		}
		else if ((currentAngleY > 60 && currentAngleY < 90) || (currentAngleY < 290 && currentAngleY > 220))
		{
			if (!touchRope)
			{
				animatorCharacteres.removeCharacterInCar();
				SSoundManager.GetInstance().playSoundFX(TypeSound.TS_BADJUMP_POSITION);
				collisionObstacles = true;
				animationOutCar();
				Invoke("acelerateCar", 1f);
			}

			comboManager.setCombo(ComboEnum.CE_CAR_LAND_BAD);
		}
		else if (carInRope)
		{
			comboManager.setCombo(ComboEnum.CE_CAR_LAND_GOOD);
		}
		else
		{
			comboManager.setCombo(ComboEnum.CE_CAR_LAND_BAD);
		}

		//Achieve
		Achieve.GetInstance().incrementCounter("turns",Mathf.Floor(currentRotationCarY/360));
		if (currentRotationCarY % 360 > 320)
			Achieve.GetInstance().incrementCounter("turns",1);
		currentRotationCarY = 0;
	}

	/// <summary>
	/// For any type other than PT_TURBO_INVENCIBILITY, DataGame supplies the duration, and a
	/// positive duration raises the alien speed by 10 and schedules the stop;
	/// PT_TURBO_INVENCIBILITY only turns on the speed effect and obstacle breaking here.
	/// </summary>
	public void startInvencibilityPowerSpeed(DataGame.powerUpType powerUpType)
	{
		if (powerUpType != DataGame.powerUpType.PT_TURBO_INVENCIBILITY)
		{
			float turboTime = dataGame.AddPowerUpOfType(powerUpType, 0);

			//Turbo Sound
			if (soundCarSelect.isPlaying)
				soundCarSelect.Stop();
			soundCarSelect.clip = AudioCarritoTurbo;
			soundCarSelect.Play();
			//Turbo Sound
			if (turboTime > 0)
			{
				aliensAnimation.setMaxVelocity(10);
				Thrusters.SetActive(true);
				activeSpeedParticlesAndBreakObstacles(true);
				Invoke("stopInvencibilityPowerSpeed", turboTime);
			}
		}
		else
		{
			activeSpeedParticlesAndBreakObstacles(true);
		}
	}

	/// <summary>
	/// Undoes the turbo: the -10 cancels the +10 given to the aliens at the start, and the loop
	/// clip goes back to the normal engine sound.
	/// </summary>
	public void stopInvencibilityPowerSpeed()
	{
		Thrusters.SetActive(false);
		// Particles
		aliensAnimation.setMaxVelocity(-10);
		activeSpeedParticlesAndBreakObstacles(false);
		// Turbo Sound
		if (soundCarSelect.isPlaying)
			soundCarSelect.Stop();
		soundCarSelect.clip = AudioCarrito;
		soundCarSelect.Play();
		// Turbo Sound
	}

	/// <summary>
	/// A landing is a ray distance under 1.2 while no jump is pending or rising; the landing block
	/// runs once because animationParticles is cleared inside it.
	/// </summary>
	void checkCarFloor()
	{
		// Collison with floor and car is Jump
		if (hit.distance < 1.2 && !JumpCar && !jumpCarRamps && !Ascendent)
		{
			if (animationParticles && !endRamps && !Ascendent)
			{
				CancelInvoke("obstaclesBreak");
				CancelInvoke("activeSpeedInJump");
				// Obstacle breaking stays on for 0.5 s after touchdown before obstaclesBreak turns
				// it off.
				Invoke("obstaclesBreak", 0.5f);
				animationParticles = false;
				keyDownPressed = false;
				Vector3 particlesPosition = transform.position;

				currentParticle = Instantiate(particles, particlesPosition, Quaternion.identity);
				Destroy(currentParticle.gameObject, 0.3f);

				changeCharactersPosition();
				checkInvencibilityAndSpeed();
				charactersSound.landingPlayersSound(animatorCharacteres.characteresInCar());
				soundCarSelect.UnPause();
				isSetAliensVelocity = false;
			}

			CancelInvoke("activeSpeedInJump");
			saveValueJump = 0;

		}
	}

	/// <summary>
	/// The front-left wheel touching ground while not ascending ends the airborne state, and the
	/// back-to-floor sound plays once unless the car is on a rope.
	/// </summary>
	void wheelsRotationAndPosition()
	{
		// set the proper rotation of all of the wheels (tires and axis)

		if (WheelFrontLeft.isGrounded && !Ascendent)
		{
			saveValueJump = 0;
			backFloor = false;
			if (SoundBack && !carInRope)
			{
				SoundBack = false;
				SSoundManager.GetInstance().playSoundFX(TypeSound.TS_BACKFLOOR);
			}
		}

		for (int i = 0; i < wheelColliderList.Length; i++)
		{
			Vector3 pos;
			Quaternion rot;
			wheelColliderList[i].GetWorldPose(out pos, out rot);
			wheelTransformList[i].position = new Vector3(pos.x, pos.y, pos.z);

			if (rotateWheelsWithColliders)
				wheelTransformList[i].transform.rotation = rot;
		}

		// Spin angle equals the distance travelled divided by the radius, in degrees, scaled: at
		// speed 20 and dt 0.02 the car moves 0.4; with radius 0.5 that is 0.8 rad ≈ 45.8°, and ×
		// -0.25 gives about -11.5° per frame.
		if (!rotateWheelsWithColliders)
		{
			float calcValueRotateWheels = rotateWheels;
			if (backFloor)
				calcValueRotateWheels = rotateWheelsAir;
			float rotationAmount = (rigidBody.velocity.magnitude * Time.deltaTime) / WheelFrontLeft.radius * Mathf.Rad2Deg * (calcValueRotateWheels * directionRotationWheels);
			TransformFrontLeft.Rotate(new Vector3(rotationAmount, 0f, 0f));
			TransformFrontRight.Rotate(new Vector3(rotationAmount, 0f, 0f));
			TransformBackLeft.Rotate(new Vector3(rotationAmount, 0f, 0f));
			TransformBackRight.Rotate(new Vector3(rotationAmount, 0f, 0f));
		}

		// Rotation axis in jump

		if (!backFloor && rotationAxis)
		{
			float calcRotationAngle = 0;

			if ((currentAngleY >= 0 && currentAngleY <= 90) || (currentAngleY >= 270 && currentAngleY <= 360))
			{
				calcRotationAngle = 0;
				containerWheelColliders.localPosition = Vector3.Lerp(containerWheelColliders.localPosition,
					                                        new Vector3(containerWheelColliders.localPosition.x,
						                                        containerWheelColliders.localPosition.y, 0),
					                                        6f * Time.deltaTime);
			}
			else
			{
				calcRotationAngle = 180;
				containerWheelColliders.localPosition = Vector3.Lerp(containerWheelColliders.localPosition,
					                                        new Vector3(containerWheelColliders.localPosition.x,
						                                        containerWheelColliders.localPosition.y, 0.3f),
					                                        6f * Time.deltaTime);
			}

			axisFrontLeft.localEulerAngles = Vector3.Slerp(axisFrontLeft.localEulerAngles, new Vector3(0, calcRotationAngle, 0), Time.deltaTime * 10);
			axisFrontRight.localEulerAngles = Vector3.Slerp(axisFrontRight.localEulerAngles, new Vector3(0, calcRotationAngle, 0), Time.deltaTime * 10);
			axisBackRight.localEulerAngles = Vector3.Slerp(axisBackRight.localEulerAngles, new Vector3(0, calcRotationAngle, 0), Time.deltaTime * 10);
			axisBackLeft.localEulerAngles = Vector3.Slerp(axisBackLeft.localEulerAngles, new Vector3(0, calcRotationAngle, 0), Time.deltaTime * 10);
		}
	}

	/// <summary>
	/// The ray is cast along the car's own down direction, not world down, with no length limit;
	/// heightCarFloor keeps its last value when nothing is hit.
	/// </summary>
	void rayCarToFloor()
	{
		// Raycast to floor

		Vector3 down = transform.TransformDirection(Vector3.down);

		if (Physics.Raycast(centerMass.position, down, out hit, Mathf.Infinity))
		{
			heightCarFloor = hit.distance;
		}
	}

	/// <summary>
	/// A swipe within timePose seconds of touchBegin and beyond 100 px becomes a pose, with the
	/// horizontal axis taking precedence: start (500,300) to end (350,310) gives x = 150, so pose
	/// 2; right gives 3, up gives 0, down gives 1.
	/// </summary>
	void checkPoseLaunchAnimation()
	{
		touchEnd = Input.GetTouch(0);

		timePoseUpdate += Time.deltaTime;

		Vector2 pose = touchBegin.position - touchEnd.position;

		// All pose states are cleared on every call, so only the pose from this call stays active.
		Achieve.GetInstance().deactiveState("anyPose");
		Achieve.GetInstance().deactiveState("pose0");
		Achieve.GetInstance().deactiveState("pose1");
		Achieve.GetInstance().deactiveState("pose2");
		Achieve.GetInstance().deactiveState("pose3");

		Achieve.GetInstance().deactiveState("pose012");
		Achieve.GetInstance().deactiveState("pose013");
		Achieve.GetInstance().deactiveState("pose023");
		Achieve.GetInstance().deactiveState("pose123");

		Achieve.GetInstance().deactiveState("pose01");
		Achieve.GetInstance().deactiveState("pose02");
		Achieve.GetInstance().deactiveState("pose03");
		Achieve.GetInstance().deactiveState("pose12");
		Achieve.GetInstance().deactiveState("pose13");
		Achieve.GetInstance().deactiveState("pose23");


		if (timePoseUpdate <= timePose && !showIntro)
		{
			if (Mathf.Abs(pose.x) > distancePose || Mathf.Abs(pose.y) > distancePose)
			{
				int poseID = 0;

				if (Mathf.Abs(pose.x) > distancePose)
				{
					if (pose.x > 0)
					{
						poseID = 2;
					}
					else if (pose.x < 0)
					{
						poseID = 3;
					}
				}
				else if (Mathf.Abs(pose.y) > distancePose)
				{
					if (pose.y < 0)
					{
						poseID = 0;
					}
					else if (pose.y > 0)
					{
						poseID = 1;
					}
				}

				// Each pose turns on every combined state whose name contains its digit.
				animatorCharacteres.setPose(poseID);

				if (poseID == 0)
				{
                    Achieve.GetInstance().activeState("anyPose");
					Achieve.GetInstance().activeState("pose0");

					Achieve.GetInstance().activeState("pose012");
					Achieve.GetInstance().activeState("pose013");
					Achieve.GetInstance().activeState("pose023");

					Achieve.GetInstance().activeState("pose01");
					Achieve.GetInstance().activeState("pose02");
					Achieve.GetInstance().activeState("pose03");
				}
				else if (poseID == 1)
				{
                    Achieve.GetInstance().activeState("anyPose");
					Achieve.GetInstance().activeState("pose1");

					Achieve.GetInstance().activeState("pose012");
					Achieve.GetInstance().activeState("pose013");
					Achieve.GetInstance().activeState("pose123");

					Achieve.GetInstance().activeState("pose01");
					Achieve.GetInstance().activeState("pose12");
					Achieve.GetInstance().activeState("pose13");
				}
				else if (poseID == 2)
				{
                    Achieve.GetInstance().activeState("anyPose");
					Achieve.GetInstance().activeState("pose2");

					Achieve.GetInstance().activeState("pose012");
					Achieve.GetInstance().activeState("pose023");
					Achieve.GetInstance().activeState("pose123");

					Achieve.GetInstance().activeState("pose02");
					Achieve.GetInstance().activeState("pose12");
					Achieve.GetInstance().activeState("pose23");
				}
				else if (poseID == 3)
				{
                    Achieve.GetInstance().activeState("anyPose");
					Achieve.GetInstance().activeState("pose3");

					Achieve.GetInstance().activeState("pose013");
					Achieve.GetInstance().activeState("pose123");
					Achieve.GetInstance().activeState("pose023");

					Achieve.GetInstance().activeState("pose03");
					Achieve.GetInstance().activeState("pose13");
					Achieve.GetInstance().activeState("pose23");
				}
                // Counted on every qualifying Moved frame, so one swipe can add more than once.
                Achieve.GetInstance().incrementCounter("poses",1);
			}

		}
	}

	/// <summary>
	/// Launches a ramp jump when the car is within 2 units of an endRamps surface; otherwise it
	/// sticks the car down on flat ground. Landing and floor alignment then run every frame unless
	/// the ray found nothing.
	/// </summary>
	void checkHitDistance()
	{
		if (hit.transform == null)
			return;
		// Create Jump with ramps
		if (!JumpCar && !jumpCarRamps && !Ascendent)
		{
			if (hit.distance < 2.0f && hit.transform.tag == "endRamps" && !endRamps)
			{
				// A paused game (timeScale 0) must not launch from the ramp.
				if (Time.timeScale == 0)
					return;
				
				countRamps++;
				jumpCarRamps = true;
				endRamps = true;
				Ascendent = true;
				backFloor = true;
				animationParticles = true;
				animatorCharacteres.Jump();
				SoundBack = true;
				isSetAliensVelocity = true;
				charactersSound.jumpPlayersSound(animatorCharacteres.characteresInCar(), true);

				if (angleRotationThrusters == 0)
				{
					rotationJump = transform.rotation.eulerAngles + new Vector3(-15, 0, 0);
				}
				else if (angleRotationThrusters == 180)
				{
					rotationJump = transform.rotation.eulerAngles + new Vector3(15, 0, 0);
				}

				SSoundManager.GetInstance().playSoundFX(TypeSound.TS_JUMPCAR);
				soundCarSelect.Pause();

				//Combo
				if (currentPosition == carDirection.CD_FRONT)
				{
					comboManager.setCombo(ComboEnum.CE_JUMP);
				}
				else if (currentPosition == carDirection.CD_BACK)
				{
					comboManager.setCombo(ComboEnum.CE_JUMP_BACKWARD);
				}

				//TUTORIAL
				ShowTrucoTuto();
			}
			else if (hit.distance > 1.1f && hit.distance < 2 && !backFloor && hit.transform.tag != "endRamps" && hit.transform.tag != "ramps" && stickingCarFloor)
			{
				stickingCar();
			}
		}

		// Down Car
		// When Car is down, change the platform of wheels

		checkCarFloor();
		rotationCarWithFloor();

	}

	/// <summary>
	/// Called 1 s after the car leaves a rope without input held; it ends the rope state and the
	/// yaw target.
	/// </summary>
	void tiempo()
	{
		touchRope = false;
		angleRope = -1;
	}

	/// <summary>
	/// The order inside Update matters: the raycast first, then input, then state updates, then
	/// forces, and velocity overrides last, so the pool velocity wins over every earlier
	/// assignment.
	/// </summary>
	void Update()
	{
		rayCarToFloor();

		// A fixed 0.2 blend per frame, so the thruster turn speed depends on the frame rate.
		Thrusters.transform.localRotation = Quaternion.Lerp(Thrusters.transform.localRotation, Quaternion.Euler(angleRotationThrusters, 0, 0), 0.2f);

		if (uiVariables)
		{
			uiVariables.Meters = (int) carTransForm.position.x + lastDistance;
		}

		currentAngleY = Mathf.Abs(carTransForm.localEulerAngles.y);

		// Rope 
		if (hit.transform && hit.transform.tag == "rope")
		{
			isCarRotateToInitialPosition = false;
			touchRope = true;
			// Force MeshCollider to enabled, the last ramp don't set enabled the mesh collider
			GameObject rope = hit.transform.gameObject;

			if (rope.transform.name == "pref_rope")
			{
				MeshCollider meshCollider = rope.transform.Find("cube_rope").transform.gameObject.GetComponent<MeshCollider>();

				if (!meshCollider.enabled)
					meshCollider.enabled = true;
			}

			if (hit.distance < 4)
			{
				soundCarSelect.Pause();
				if (!soundGrind)
				{
					soundGrind = true;
					SSoundManager.GetInstance().playSoundFX(TypeSound.TS_GRIND);
				}
				carInRope = true;

				if (particlesRope.isStopped)
				{
					particlesRope.Play();
					particlesRope_2.Play();
				}
			}
			else
			{
				carInRope = false;
				soundGrind = false;
			}

			comboManager.setCombo(ComboEnum.CE_CAR_LAND_GOOD);
		}

		// While grinding, the car snaps toward yaw 90 when its yaw is in (20, 200] and toward 270
		// otherwise, and only the rope particles for that side keep playing.
		if (carInRope)
		{
			if (transform.eulerAngles.y > 20 && transform.eulerAngles.y <= 200)
			{
				transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(new Vector3(0, 90, 0)), Time.deltaTime * 9);
				angleRope = 0;
				particlesRope_2.Stop();
			}
			else
			{
				transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(new Vector3(0, 270, 0)), Time.deltaTime * 9);
				angleRope = 180;
				particlesRope.Stop();
			}

			ShowGrindeoTuto();
		}
		else
		{
			particlesRope.Stop();
			particlesRope_2.Stop();
		}

		// On leaving a rope, the car eases back to the stored angleRope and clears the rope state
		// 1 s later; holding input instead clears it at once.
		if (hit.transform && hit.transform.tag != "rope" && touchRope)
		{
			soundGrind = false;
			if (!soundCarSelect.isPlaying)
			{
				soundCarSelect.Play();
				SSoundManager.GetInstance().stopSoundSFX();
			}

			if (!keyDownPressed)
			{
				transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(new Vector3(0, angleRope, 0)), Time.deltaTime * 5);
				Invoke("tiempo", 1f);
			}
			else
			{
				touchRope = false;
				CancelInvoke("tiempo");
			}
			carInRope = false;
			particlesRope.Stop();
			particlesRope_2.Stop();
		}

		// Trunk Malasana
		if (acelerateCarTouchTrunk)
		{
			// Linear ramp from 0 to minSpeed over acelerationTimeCar: with minSpeed 30 and 3 s,
			// the speed at 1.5 s is 15, and after that changeVelocity ends the crash state.
			float time = Time.time - recordTime;

			Vector3 velP = rigidBody.velocity;
			if (velP.x < 0)
			{
				velP.x = 0.8f;
			}

			if (velP.normalized.y < -0.9f && !Ascendent && hit.distance < 35)
			{
				velP.y = velP.y / 1.5f;
			}
			else if (velP.normalized.y > 0.5f && !Ascendent)
			{
				velP.y = 0;
			}

			if (time < acelerationTimeCar)
			{
				float newVel = (dataGame.minSpeed / acelerationTimeCar) * time;
				rigidBody.velocity = velP.normalized * newVel;
			}
			else
			{
				acelerateCarTouchTrunk = false;
				changeVelocity();
			}
		}

		//Colisión con obstáculos
		bool inputHandled = false;
		// While recovering from a crash, taps are consumed here; the second one cancels the timed
		// acelerateCar and starts the speed ramp early.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Jump") || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
		{	
			if(collisionObstacles)
			{
				numTouchCollisionObstacle++;
				if(numTouchCollisionObstacle == 2)
				{
					collisionObstacles = false;
                    numTouchCollisionObstacle = 0;
					activeSpeedParticlesAndBreakObstacles(true);
					CancelInvoke("acelerateCar");
					recordTime = Time.time;
					acelerateCarTouchTrunk = true;
				}
				inputHandled = true;
			}
		}

		if (!inputHandled)
		{
			if ((Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Jump") || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) &&
				!showIntro && canJump && !decelerateObstacle && !isGameOver)
			{
				// Returning here skips the rest of Update while paused, including forces and
				// velocity control.
				if (Time.timeScale == 0)
					return;

				// Jump Car
				if (hit.distance < distanceFloor)
				{
					countJump++;

					keyDownPressed = true;
					// The spin starts only if the input is still held 0.2 s later, since
					// startRotation checks keyDownPressed.
					Invoke("startRotation", 0.2f);
					animatorCharacteres.Jump();
					particlesRope.Stop();
					particlesRope_2.Stop();
					JumpCar = true;
					Ascendent = true;
					backFloor = true;
					SoundBack = true;
					isSetAliensVelocity = true;
					animationParticles = true;

					if (hit.transform.tag == "ramps")
						charactersSound.jumpPlayersSound(animatorCharacteres.characteresInCar(), true);
					else
						charactersSound.jumpPlayersSound(animatorCharacteres.characteresInCar(), false);

					soundCarSelect.Pause();
					if (!carInRope)
					{
						SSoundManager.GetInstance().playSoundFX(TypeSound.TS_JUMPCAR);
					}
					else
					{
						SSoundManager.GetInstance().stopSoundSFX();
						SSoundManager.GetInstance().playSoundFX(TypeSound.TS_GRIND_JUMP);
					}

					// Achieve
					Achieve.GetInstance().activeState("jumping");
					Achieve.GetInstance().setCounterValue("degrees", 0);

					// Combo
					if (currentPosition == carDirection.CD_FRONT)
					{
						comboManager.setCombo(ComboEnum.CE_JUMP);
					}
					else if (currentPosition == carDirection.CD_BACK)
					{
						comboManager.setCombo(ComboEnum.CE_JUMP_BACKWARD);
					}
				}
				// Rotate Car (Touching the screen)
				else if (hit.distance > distanceFloor)
				{
					keyDownPressed = true;
					startRotation();

					if (Input.touchCount > 0)
					{
						touchBegin = Input.GetTouch(0);
						timePoseUpdate = 0;
					}
				}
			}
			//Colisión con Pool
			else if ((Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Jump") || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) && decelerateObstacle)
			{
				velocityPool += dataGame.minSpeed/timeAcelrationPool;
			}
			else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved && !touchObjects)
			{
				checkPoseLaunchAnimation();
			}
			else if ((Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended ||
					Input.GetTouch(0).phase == TouchPhase.Canceled)) || Input.GetKeyUp(KeyCode.Space) ||
					(Input.GetButtonUp("Jump") && canJump == true))
			{
				// Releasing the input stops the spin and lets rotationCarToInitialPosition turn
				// the car back upright at the release speed.
				CancelInvoke("startRotation");
				keyDownPressed = false;
				rotationCarX = false;
				speedRotationY = dataGame.speedBackRotationY;
			}
		}

		keepValueJump();

		checkHitDistance();
		rotationCarXInAir();
		rotationCarToInitialPosition();

		wheelsRotationAndPosition();

		setVelocityToAliens();

		// Bloqueo del salto debido a la posición del coche en los charcos
		if (hit.transform && hit.transform.tag == "pool")
		{
			canJump = false;
		}
		else if (!decelerateObstacle)
		{
			canJump = true;
		}

		//Physics
		if (JumpCar)
		{
			// ForceMode.Acceleration ignores mass, so the jump height depends only on the DataGame
			// vector.
			rigidBody.AddForce(dataGame.forceJump, ForceMode.Acceleration);
			JumpCar = false;
		}
		else if (jumpCarRamps)
		{
			animationParticles = true;
			jumpCarRamps = false;
			rigidBody.AddForce(dataGame.forceJumpInRamps, ForceMode.Acceleration);
		}

		if (!touchObjects)
		{
			if (!showIntro && !decelerateObstacle)
			{
				controlSpeed();
			}
			else
				rigidBody.velocity = Vector3.zero;
		}
		else
		{
			if (!aceleration && !decelerateObstacle)
			{
				// After a crash with no character to drop, x and y lose 30% per frame toward zero,
				// and jumping stays blocked until acceleration starts.
				rigidBody.velocity = Vector3.Lerp(rigidBody.velocity, new Vector3(0, 0, rigidBody.velocity.z), 0.3f);
				canJump = false;
			}
			else
			{
				canJump = true;
			}
		}

		//velocity
		if (startAceleration)
		{
			// Lerp clamps t to 1, so this sets the velocity straight to (minSpeed, 0, 0) during
			// the intro launch.
			rigidBody.velocity = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(dataGame.minSpeed, 0, 0), 2f);
		}

		//velocity
		if(decelerateObstacle)
		{
			rigidBody.velocity = new Vector3(velocityPool, 0, 0);
		}
	}

	/// <summary>
	/// Pool entry speed: minSpeed / (8 + incrementVelocityPool), e.g. 32 / 8 = 4; taps raise it
	/// while in the pool, and leaving resets it.
	/// </summary>
	public void startVelocityPool()
	{
		Debug.Log( dataGame.minSpeed + ":::" + incrementVelocityPool);
		velocityPool = dataGame.minSpeed / (8 + incrementVelocityPool);
	}

	/// <summary>
	/// Keeps the direction but fixes the magnitude at minSpeed; backward x is replaced by 0.8, and
	/// steep falls within 35 units are softened. For (1, -10, 0), y becomes -6.67 before
	/// normalising.
	/// </summary>
	void controlSpeed()
	{
		Vector3 velP = rigidBody.velocity;
		if (velP.x < 0)
		{
			velP.x = 0.8f;
		}

		if (velP.normalized.y < -0.9f && !Ascendent && hit.distance < 35)
		{
			velP.y = velP.y / 1.5f;
		}
		else if (velP.normalized.y > 0.5f && !Ascendent)
		{
			velP.y = 0;
		}

		if (!isGameOver && !decelerateObstacle)
		{
			rigidBody.velocity = velP.normalized * dataGame.minSpeed;
		}
		else if (isGameOver && !decelerateObstacle)
		{
			rigidBody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Used both directly and through Invoke, so a release before the delay cancels the spin.
	/// </summary>
	void startRotation()
	{
		if (keyDownPressed)
		{
			rotationCarX = true;
			ShowTurnTuto();
		}
	}

	/// <summary>
	/// Ends the crash state and keeps obstacle breaking on for one more second, giving a grace
	/// period after restarting.
	/// </summary>
	void changeVelocity()
	{
		aceleration = false;
		touchObjects = false;     
		CancelInvoke("obstaclesBreak");
		Invoke("obstaclesBreak", 1.0f);
		soundCarSelect.UnPause();
	}

	public void obstaclesBreak()
	{
		particlesSpeed.SetActive(false);
		breakObstacles = false;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "pool" && decelerateObstacle)
		{
			decelerateObstacle = false;
			uiVariables.handTap(false);
			particlesMud.Stop();
			soundCarSelect.UnPause();
 			startVelocityPool();
			SSoundManager.GetInstance().stopSoundSFX();
		}
	}

	void OnTriggerEnter(Collider col)
	{	
		// Entering a pool during an invincibility turbo ends that turbo through the manager object
		// found by name.
		if (col.gameObject.tag == "pool" && !decelerateObstacle)
		{
			if (dataGame.isPowerUpActive(DataGame.powerUpType.PT_TURBO_INVENCIBILITY))
			{
				GameObject powerUpsObject = GameObject.Find("ManagerPowerUps");
				ManagerPowerUps managerPowerUps = powerUpsObject.GetComponent<ManagerPowerUps>();
				managerPowerUps.stopPowerUpTurbo();
			}

			uiVariables.handTap(true);
			decelerateObstacle = true;
			particlesMud.Play();
			soundCarSelect.Pause();
			SSoundManager.GetInstance().playSoundFX(TypeSound.TS_POOL);
			ShowCharcoTuto();
		}

		if (col.gameObject.tag == "character")
		{
			MovementCharacterRunning movementCharacterRunning = col.GetComponent<MovementCharacterRunning>();
			movementCharacterRunning.hidePlayerRunning();

			// A key pickup lowers keyProbability by 50 and adds a key, instead of adding a
			// passenger.
			if (movementCharacterRunning.player == playerRunning.PR_KEY)
			{
				SGamePackageSaveNew.GetInstance().keyProbability -= 50;
				SGamePackageSaveNew.GetInstance().keys++;

				ManagerCharacterRunning mManagerCharacterRunning = FindObjectOfType<ManagerCharacterRunning>();
				mManagerCharacterRunning.isKeyActive = false;

				demoScene.ScreenKey.SetActive(true);

				FirebaseAnalytics.LogEvent("Get_Key");
			}
			else
			{
				// Show new characters in animation model
				string position = "Front";
				if (currentPosition == carDirection.CD_BACK)
					position = "Back";
				animatorCharacteres.showNewCharacter(movementCharacterRunning.player, position);

				numCharactersInCar++;

				//Adjust camera
				containerCamera.changeZoom(numCharactersInCar);

				// The first and second passengers add power-ups and alien speed (+5, +10) that
				// animationOutCar removes with the opposite values; further passengers only change
				// the camera zoom.
				if (numCharactersInCar == 1)
				{
					dataGame.AddPowerUpOfType(DataGame.powerUpType.PT_FIRST_CHARACTER, 0);
					aliensAnimation.setMaxVelocity(5);
					comboManager.setNumberCharacters(2);
				}
				else if (numCharactersInCar == 2)
				{
					dataGame.AddPowerUpOfType(DataGame.powerUpType.PT_SECOND_CHARACTER, 0);
					aliensAnimation.setMaxVelocity(10);
					comboManager.setNumberCharacters(3);
				}

				if (movementCharacterRunning.player == playerRunning.PR_ELLY)
				{
					Achieve.GetInstance().activeState("withElly");
					Achieve.GetInstance().incrementCounter("getElly",1);
				}

				if (movementCharacterRunning.player == playerRunning.PR_PATO)
				{
					Achieve.GetInstance().activeState("withPato");
					Achieve.GetInstance().incrementCounter("getPato",1);
				}
			}
		}
		else if (col.gameObject.tag == "Aliens")
		{
			// Destroy Mud
			PrefabPool pool = terrain.PrefabManager.Pool;

			// Hides every spawned mud prefab in the terrain pool before the game-over sequence.
			for (int i = 0; i < pool.Prefabs.Count; i++) {
				if (pool.Prefabs[i].IsSpawned)
				{
					if (pool.Prefabs[i].Prefab.name == "pref_Mud")
					{
						pool.Prefabs[i].IsSpawned = false;
						pool.Prefabs[i].Prefab.SetActive(false);
					}
				}
			}
			ManagerCharacterRunning managerCharacterRunning = FindObjectOfType<ManagerCharacterRunning>();
			managerCharacterRunning.stopAllPlayersRunning();

			uiVariables.handTap(false);
			isGameOver = true;
			// Kinematic stops the physics from moving the car after game over.
			rigidBody.isKinematic = true;

			MovementAliens movementAliens = col.gameObject.GetComponent<MovementAliens>();
			movementAliens.carCollision();

			demoScene.gameOver();
		}
		else if (col.gameObject.tag == "obstacle")
		{
			// Trunks
			if (!breakObstacles)
			{
				keyDownPressed = false;

				// Aquí pecaria de codigo sucio solo de comprobar que no es nulo
				objToDestroy = col.gameObject.GetComponent<Objects>();

				// Crash: the object is destroyed only if its status is false; the car drops to the
				// floor point if it was rising, and a character is thrown out.
				if (!objToDestroy.getStatusGameObject())
				{
					objToDestroy.destroyObject();

					if (Ascendent)
					{
						Vector3 calcObjPos = new Vector3(transform.position.x, hit.point.y, transform.position.z);
						transform.position = calcObjPos;
					}

					animatorCharacteres.removeCharacterInCar();
					int aux = UnityEngine.Random.Range(0, this.SoundCrashCar.Length);
					SSoundManager.GetInstance().playSoundFX(SoundCrashCar[aux]);

					animationOutCar();
				}

				// Scheduled even when the object was already destroyed, so the car always restarts
				// after timeTouchTrunk.
				Invoke("acelerateCar", timeTouchTrunk);
			}
			// Magnetism / BulletTime / Turbo
			else if (breakObstacles || (backFloor && !Ascendent))
			{
				objToDestroy = col.gameObject.GetComponent<Objects>();

				if (!objToDestroy.getStatusGameObject())
				{
					objToDestroy.destroyObject();
				}

				ShowColisionTuto();
			}
		}
	}

	/// <summary>
	/// With no passenger left to drop, the car enters tap recovery and speed damping; otherwise one
	/// passenger leaves, and the power-ups and alien speed tied to the current count are reversed.
	/// </summary>
	void animationOutCar()
	{
		characterOutCar = animatorCharacteres.getCharacterOutCar();
		if (characterOutCar == playerRunning.PR_NONE)
		{
			collisionObstacles = true;
			touchObjects = true;
		}
		else
		{
			if (numCharactersInCar == 1)
			{
				dataGame.RemovePowerUpOfType(DataGame.powerUpType.PT_FIRST_CHARACTER);
				aliensAnimation.setMaxVelocity(-5);
				comboManager.setNumberCharacters(1);
			}
			else if (numCharactersInCar == 2)
			{
				dataGame.RemovePowerUpOfType(DataGame.powerUpType.PT_SECOND_CHARACTER);
				aliensAnimation.setMaxVelocity(-10);
				comboManager.setNumberCharacters(2);
			}
			else if (numCharactersInCar == 0)
			{
				comboManager.setNumberCharacters(1);
			}

			numCharactersInCar--;

			containerCamera.changeZoom(numCharactersInCar);

			if (characterOutCar == playerRunning.PR_ELLY)
			{
				Achieve.GetInstance().deactiveState("withElly");
				Achieve.GetInstance().incrementCounter("loseElly",1);
			}

			if (characterOutCar == playerRunning.PR_PATO )
			{
				Achieve.GetInstance().deactiveState("withPato");
				Achieve.GetInstance().incrementCounter("losePato",1);
			}
		}

		animatorCharacteres.characteresCrahs();
		soundCarSelect.Pause();
	}

	void activeSpeedParticlesAndBreakObstacles(bool enable)
	{
		particlesSpeed.SetActive(enable);
		breakObstacles = enable;
	}

	/// <summary>
	/// Ends crash recovery from either the timer or the tap path, and cancels any pending call so
	/// it does not run twice.
	/// </summary>
	public void acelerateCar()
	{
		collisionObstacles = false;
        numTouchCollisionObstacle = 0;
        
		if (!aceleration)
		{
			aceleration = true;
		}

		activeSpeedParticlesAndBreakObstacles(true);
		CancelInvoke("acelerateCar");
		changeVelocity();
	}

	/// <summary>
	/// Animation speed for the characters: 0.7 below minSpeed, and 1.0 at minSpeed; at 1.5 ×
	/// minSpeed it is 0.45 + 0.7 = 1.15.
	/// </summary>
	public float getVelocityCharacteres()
	{
		float calcTimeInAnim;

		if (rigidBody.velocity.magnitude < dataGame.minSpeed)
		{
			calcTimeInAnim = 0.7f;
		}
		else
		{
			calcTimeInAnim = (rigidBody.velocity.magnitude * 0.3f) / dataGame.minSpeed;
			calcTimeInAnim += 0.7f;
		}

		return calcTimeInAnim;
	}

	public float getDistanceFloor()
	{
		return heightCarFloor;
	}

	public float getVelocityCar()
	{
		return rigidBody.velocity.x;
	}

	/// <summary>
	/// Returns the target speed that controlSpeed enforces.
	/// </summary>
	public float getmaxVel(){
		return dataGame.minSpeed;
	}

	public bool getAscendet() { return Ascendent; }
    /// <summary>
    /// Moves the car back on track, launches it for 1.5 s with startAceleration, and starts the
    /// start turbo; input stays blocked until endVelocity clears showIntro.
    /// </summary>
    public void endIntro()
    {
			transform.localPosition = Vector3.zero;
			startAceleration = true;
			Invoke("endVelocity", 1.5f);
			containerCamera.endIntro();
			permanentVariables.GetInstance().showIntro = false;
			startInvencibilityPowerSpeed(DataGame.powerUpType.PT_TURBO_START);
			soundCarSelect.Play();
    }

    /// <summary>
    /// Opens gameplay input and shows the jump tutorial 2 s later.
    /// </summary>
    public void endVelocity()
    {
        startAceleration = false;
		showIntro = false;
		aliensAnimation.endIntro();
		Invoke("ShowJumpTuto", 2);
    }

    public void moveCameraIntro()
    {
		containerCamera.moveCameraIntro();
    }
	
	public void pauseSoundCar()
	{
            soundCarSelect.Pause();
	}
	
	public void playSoundCar()
	{
            soundCarSelect.UnPause();
	}
	/// <summary>
	/// Each tutorial checks and sets its own bit in the saved tutorialState before opening, so it
	/// opens once for that saved state even if called every frame.
	/// </summary>
	public void ShowJumpTuto()
	{
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.SALTO) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.SALTO;
            UITutorial.instance.Open(TutorialData.TutorialFlag.SALTO);
        }
	}
	public void ShowColisionTuto()
	{
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.COLISION) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.COLISION;
            UITutorial.instance.Open(TutorialData.TutorialFlag.COLISION);
        }
	}
	public void ShowCharcoTuto()
	{
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.CHARCO) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.CHARCO;
            UITutorial.instance.Open(TutorialData.TutorialFlag.CHARCO);
        }
	}
	public void ShowTurnTuto()
	{
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.GIRO) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.GIRO;
            UITutorial.instance.Open(TutorialData.TutorialFlag.GIRO);
        }
	}
	/// <summary>
	/// Called on every ramp launch; only the first launch opens the tutorial.
	/// </summary>
	public void ShowTrucoTuto()
	{
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.TRUCOS) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.TRUCOS;
            UITutorial.instance.Open(TutorialData.TutorialFlag.TRUCOS);
        }
	}
	/// <summary>
	/// Called every frame while grinding; the flag guard keeps the tutorial from reopening.
	/// </summary>
	public void ShowGrindeoTuto()
	{
		if ((SGamePackageSaveNew.GetInstance().tutorialState & TutorialData.TutorialFlag.GRINDEA) == 0)
        {
            SGamePackageSaveNew.GetInstance().tutorialState |= TutorialData.TutorialFlag.GRINDEA;
            UITutorial.instance.Open(TutorialData.TutorialFlag.GRINDEA);
        }
	}
	
	
}
