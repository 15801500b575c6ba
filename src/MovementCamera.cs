/*
 * Follows a target with the camera at DataGame's offset, zooming the inner camera out while the
 * car climbs and easing it back after it stops. It also scrolls two background layers in
 * proportion to the car's speed. Update runs the follow logic only when isUpdate is set: in Start,
 * when no UIVariables object exists, or later through cameraUpdate. During the intro the follow
 * position is skipped until endIntro is called. changeTarget and the bullet-time methods hand
 * camera movement to iTween tweens, and the bulletTime flag keeps Update's zoom logic from
 * fighting them.
 */
using UnityEngine;
using System.Collections;

public class MovementCamera : MonoBehaviour
{
		public Transform target;
		public MovementCar movementCar;
		public Camera cameraMain;
		private Rigidbody rigidBody;
		private bool jump;
	
		public Transform background1;
		public float background1Speed;
		public GameObject gameObjectShake;
	
		public Transform background2;
		public float background2Speed;
		private Vector3 offSetBackground2;
		private Vector3 locateRotationBackground2;
		private float tilingXBackground2;
		private Renderer renderBackground2;
	
		private Vector3 offSetBackground1;
		private Vector3 locateRotationBackground1;
		private float tilingXBackground1;
		private Renderer renderBackground1;
	
		private bool isUpdate;
		private bool isCameraChange;
		private DataGame dataGame;
		private float restTime;
		private float distanceZoomCamera;
		private float velocityZoomOut;
		private bool back;
		private float valueZoom;
		private bool bulletTime;
		public float ZoomBulletTime = 15;
		/// <summary>
		/// Starts true so Update skips following until Start reads the real intro setting.
		/// </summary>
		private bool showIntro = true;
		private bool shakeTimeOn;

		void Start ()
		{
				offSetBackground1 = background1.transform.position;
				renderBackground1 = background1.GetComponent<Renderer> ();
				tilingXBackground1 = 1.0f;
				locateRotationBackground1 = background1.transform.localEulerAngles;
	
				offSetBackground2 = background2.transform.position;
				renderBackground2 = background2.GetComponent<Renderer> ();
				tilingXBackground2 = 1.0f;
	
				locateRotationBackground2 = background2.transform.localEulerAngles;
				rigidBody = movementCar.GetComponent<Rigidbody> ();
		
				dataGame = DataGame.GetInstance ();
	
				distanceZoomCamera = dataGame.offset.z;
	
				UIVariables uiVariables = FindObjectOfType<UIVariables> ();
		
				if (!uiVariables) {
						isUpdate = true;
				}
		
				showIntro = permanentVariables.GetInstance ().showIntro;
		
				if (showIntro) {
						transform.position = new Vector3 (15, 2.8f, -10);
				}
		}

		public void cameraUpdate (bool enable)
		{
				isUpdate = enable;
		}

		void Update ()
		{
				if (isUpdate) {
						if (!showIntro) {
								transform.position = new Vector3 (target.transform.position.x + dataGame.offset.x, target.transform.position.y + dataGame.offset.y, distanceZoomCamera);
								if (!bulletTime) {
										if (movementCar.getAscendet ()) {
												if (cameraMain.transform.localPosition.z > dataGame.zoom) {
														CancelInvoke ("backPosition");
														back = false;
														// The zoom speed grows by 0.004 each frame while the
														// camera is above the zoom limit, so the movement
														// accelerates: after three frames z has moved by
														// 0.024 in total. x and y move by two thirds of
														// that.
														velocityZoomOut -= 0.004f;
														float z = cameraMain.transform.localPosition.z + velocityZoomOut;
														float y = cameraMain.transform.localPosition.y + velocityZoomOut / 1.5f;
														float x = cameraMain.transform.localPosition.x - velocityZoomOut / 1.5f;
														cameraMain.transform.localPosition = new Vector3 (x, y, z);
														// The target is always 20 degrees beyond the current
														// tilt, so the camera keeps tilting slowly for as
														// long as the car climbs.
														Vector3 tiltedAngles = new Vector3 (cameraMain.transform.localEulerAngles.x + 20, cameraMain.transform.localEulerAngles.y, cameraMain.transform.localEulerAngles.z);
												
														cameraMain.transform.localEulerAngles = Vector3.Lerp (cameraMain.transform.localEulerAngles, tiltedAngles, Time.deltaTime * 0.3f);
														cameraMain.fieldOfView = Mathf.Lerp (cameraMain.fieldOfView, 75, Time.deltaTime * 0.3f);
												}
										} else {
												if (!back) {
												
														// Invoke is requested each frame until back flips.
														// The CancelInvoke call in the climbing branch
														// clears all pending calls, so a brief dip does not
														// start the return.
														Invoke ("backPosition", 0.5f);
												} else {
														velocityZoomOut = 0f;
														// Eases toward the resting zoom set by changeZoom,
														// resets the tilt and returns the field of view to
														// 60.
														cameraMain.transform.localPosition = Vector3.Lerp (cameraMain.transform.localPosition, new Vector3 (-valueZoom, 0f, valueZoom), Time.deltaTime * 1.5f);
														cameraMain.transform.localEulerAngles = Vector3.Slerp (cameraMain.transform.localEulerAngles, Vector3.zero, Time.deltaTime * 1.5f);
														cameraMain.fieldOfView = Mathf.Lerp (cameraMain.fieldOfView, 60, Time.deltaTime * 1.5f);
												}
										}
								}
						}
						background1.transform.position = new Vector3 (transform.position.x + offSetBackground1.x, transform.position.y + offSetBackground1.y, offSetBackground1.z);
						// Scroll follows the car's speed: at 20 m/s and a layer speed of 5, the
						// offset grows by 0.1 per frame.
						tilingXBackground1 += rigidBody.velocity.magnitude * background1Speed * 0.001f * Time.timeScale;
						renderBackground1.material.mainTextureOffset = new Vector2 (tilingXBackground1, 1);
		
						background2.transform.position = new Vector3 (transform.position.x + offSetBackground2.x, transform.position.y + offSetBackground2.y, offSetBackground2.z);
						tilingXBackground2 += rigidBody.velocity.magnitude * background2Speed * 0.001f * Time.timeScale;
						renderBackground2.material.mainTextureOffset = new Vector2 (tilingXBackground2, 1);
				}
		
				if (isCameraChange) {
						Vector3 targetDir = target.position - transform.position;
						float step = 0.8f * Time.deltaTime;
						// The camera turns toward the new target by at most 0.8 radians per
						// second.
						Vector3 newDir = Vector3.RotateTowards (transform.forward, targetDir, step, 0.0f);
						transform.rotation = Quaternion.LookRotation (newDir);
				}
		}

		private void backPosition ()
		{
				back = true;
		}

		public void changeTarget (GameObject newTarget)
		{
				iTween.MoveTo (gameObject, iTween.Hash (
				"x", newTarget.transform.position.x + 5,
				"y", transform.position.y,
				"z", transform.position.z + 20,
				"time", 2.6f,
				"delay", 0f,
				"islocal", true,
				"easetype", "easeInOutCubic"));
			
				target = newTarget.transform;
				// Stops normal following so the tween and the look-at rotation in Update own the
				// camera.
				isUpdate = false;
				isCameraChange = true;
		}

		public void changeZoom (int _numCharacteres)
		{
				// Values other than 0, 1 and 2 leave the previous zoom unchanged.
				switch (_numCharacteres) {
				case 0:
						valueZoom = 0f;
						break;
				case 1:
						valueZoom = dataGame.zoomCharacter_1;
						break;
				case 2:
						valueZoom = dataGame.zoomCharacter_2;
						break;
				}
		}

		public void startBulletTimeCamera (float incr)
		{
				bulletTime = true;
		
				// restTime is picked by whichever zoom matches, and it keeps its previous value
				// when none does.
				if (valueZoom == 0f) {
						restTime = 0.9f;
				}
		
				if (valueZoom == dataGame.zoomCharacter_1) {
						restTime = 0.75f;
				}
		
				if (valueZoom == dataGame.zoomCharacter_2) {
						restTime = 0.85f;
				}
		
				iTween.MoveTo (cameraMain.gameObject, iTween.Hash (
					"x", -18,
					"y", 0,
					"z", ZoomBulletTime,
					"time", 0.9f,
					"delay", 0.0f,
					"islocal", true,
					"easetype", "easeOutCubic"));
		
				// The return tween is delayed so that it finishes near the end of bullet time.
				// With bulletTimer 3, incr 0 and restTime 0.9, it starts at 2.1 s and ends at 3.0
				// s.
				iTween.MoveTo (cameraMain.gameObject, iTween.Hash (
					"x", 0,
					"y", 0,
					"z", valueZoom,
					"time", 0.9f,
					"delay", dataGame.bulletTimer () + incr - restTime,
					"islocal", true,
					"easetype", "easeInCubic"));
		}

		public void stopBulletTimeCamera ()
		{
				bulletTime = false;
		}

		public void endIntro ()
		{
				showIntro = false;
		}

		public void moveCameraIntro ()
		{
				SSoundManager.GetInstance ().playMusic ();
				iTween.MoveTo (gameObject, iTween.Hash (
				"x", 56.84619f,
				"y", 2.28f,
				"z", distanceZoomCamera,
				"time", 1.72f,
				"islocal", true,
				"easetype", "easeInCubic"));
		}

		/// <summary>
		/// Every t seconds it moves the shake object to a random point 0.15 units from its origin.
		/// The loop never ends by itself, so it runs until the coroutine is stopped.
		/// </summary>
		IEnumerator corutina (float t)
		{
				while (true) {
						yield return new WaitForSeconds (t);
						gameObjectShake.transform.localPosition = Vector3.zero + (Random.onUnitSphere * 0.15f);
				}
		}
}
