/*
 * Runs a slow-motion effect. startBulletTime stores the slow scale and the current fixed step, and
 * Update applies the slow scale each frame while unpaused. Halfway through the configured timer,
 * resetDeltaTime restores normal time and sound pitch and gives the car a turbo invincibility
 * power.
 */
using UnityEngine;

public class BulletTime : MonoBehaviour
{
	float oldFixedDeltaTime;
	float timeScale = 1.0f;
	public GameObject car;
	public MovementCamera containerCamera;
	bool pause;
	
	public BulletTime(){}

	public void startBulletTime()	
	{
		timeScale = DataGame.GetInstance().bulletTime();

		MovementCar carMove = car.GetComponent<MovementCar>();
		containerCamera.startBulletTimeCamera (carMove.timePowerUp_BulletTime);

		// Saved before Update first lowers the step to 0.001, so resetDeltaTime and stopBulletTime
		// restore the value from before the slowdown.
		oldFixedDeltaTime = Time.fixedDeltaTime;

		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_START_BULLETTIME);
		
		Invoke ("slowDownSound", 0.2f);
		Invoke ("resetDeltaTime", DataGame.GetInstance().bulletTimer() / 2.0f);
	}

	void slowDownSound()
	{
		SSoundManager.GetInstance().setPitchFX (0.75f);
		SSoundManager.GetInstance().setPitchMusic (0.75f);
	}

	void resetDeltaTime()
	{
		timeScale = 1.0f;
		Time.fixedDeltaTime = oldFixedDeltaTime;
		Time.timeScale = timeScale;
		SSoundManager.GetInstance().setPitchFX (timeScale);
		SSoundManager.GetInstance().setPitchMusic (timeScale);

		MovementCar carMove = car.GetComponent<MovementCar>();
		carMove.startInvencibilityPowerSpeed (DataGame.powerUpType.PT_TURBO_INVENCIBILITY_TURNCAR);
	}

	public void Update()
	{
		// Acts only while slowed and unpaused; setting timeScale back to 1.0 stops it touching
		// time.
		if (timeScale < 1.0f && !pause) 
		{
	  
			Time.timeScale = timeScale;
			Time.fixedDeltaTime = 0.001f;
		}
	}
	
	public void stopBulletTime()	
	{
		timeScale = 1.0f;
		Time.fixedDeltaTime = oldFixedDeltaTime;
		Time.timeScale = timeScale;
		CancelInvoke ("slowDownSound");
		SSoundManager.GetInstance().setPitchFX (timeScale);
		SSoundManager.GetInstance().setPitchMusic (timeScale);

		SSoundManager.GetInstance().playSoundFX(TypeSound.TS_STOP_BULLETTIME);

		containerCamera.stopBulletTimeCamera ();
	}

	public void pauseGame(bool _value)
	{
		pause = _value;
	}
}
