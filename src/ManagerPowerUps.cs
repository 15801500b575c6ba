using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the bought road power-ups (turbo, bullet time, magnet) ahead of the car on their spawn
/// timers. The car picks one up by passing it close enough; the power-up then runs through
/// DataGame and is stopped by SInvokeManager when its time is over.
/// </summary>
public class ManagerPowerUps : MonoBehaviour
{
	public GameObject car;
	public ParticleSystem particlesMagnet;
	public GameObject thrusters;
	public GameObject magnetism;
	public float increment_BULLET;
	public float increment_INVENCIVILITY;
	public float increment_MAGNETISM;
	public float heightOverFloor = 2f;
	public float pickUpHeight = 5f;

	private DataGame dataGame;
	private BulletTime bulletTime;
	private List<DataGame.PowerUpBase> powerUps = new List<DataGame.PowerUpBase>();
	private Dictionary<DataGame.powerUpType, GameObject> spawned = new Dictionary<DataGame.powerUpType, GameObject>();

	/// <summary>
	/// Keeps the road power-ups whose bought level gives them a spawn time; that time starts
	/// counting now.
	/// </summary>
	public void selectTuro()
	{
		dataGame = DataGame.GetInstance();
		bulletTime = FindObjectOfType<BulletTime>();
		DataGame.powerUpType[] types = { DataGame.powerUpType.PT_TURBO_INVENCIBILITY, DataGame.powerUpType.PT_BULLET_TIME, DataGame.powerUpType.PT_MAGNETISM };
		foreach (DataGame.powerUpType type in types)
		{
			DataGame.PowerUpBase powerUp = dataGame.getPowerUp(type);
			if (powerUp.spawnPowerUpTimer() > 0)
			{
				powerUp.isSpawned = false;
				powerUps.Add(powerUp);
			}
		}
	}

	void Update()
	{
		foreach (DataGame.PowerUpBase powerUp in powerUps)
		{
			// The next one is timed from the end of the one in effect, so one never starts twice.
			if (!powerUp.isSpawned && !dataGame.isPowerUpActive(powerUp.type))
			{
				powerUp.currentSpawn -= Time.deltaTime;
				if (powerUp.currentSpawn <= 0)
					spawnPowerUp(powerUp);
			}
			else if (powerUp.isSpawned && spawned[powerUp.type].transform.position.x <= car.transform.position.x)
			{
				// Passed: taken when the car went by near its height, missed when it flew over.
				GameObject powerUpObject = spawned[powerUp.type];
				if (Mathf.Abs(powerUpObject.transform.position.y - car.transform.position.y) < pickUpHeight)
					startPowerUp(powerUp.type);
				Destroy(powerUpObject);
				powerUp.isSpawned = false;
				powerUp.spawnPowerUpTimer();
			}
		}
	}

	/// <summary>
	/// spawnPosition holds distances ahead of the car: a fixed power-up always uses the first,
	/// another one picks any. It is laid over the "terrain" ground found below that spot.
	/// </summary>
	void spawnPowerUp(DataGame.PowerUpBase powerUp)
	{
		int index = powerUp.isFixedPosition ? 0 : Random.Range(0, powerUp.spawnPosition.Length);
		Vector3 position = car.transform.position + new Vector3(powerUp.spawnPosition[index], heightOverFloor, 0);

		RaycastHit hit;
		if (Physics.Raycast(new Vector3(position.x, 1000, position.z), Vector3.down, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("terrain")))
			position.y = hit.point.y + heightOverFloor;

		spawned[powerUp.type] = Instantiate(powerUp.prefab, position, Quaternion.identity);
		powerUp.isSpawned = true;
	}

	void startPowerUp(DataGame.powerUpType type)
	{
		float time;
		if (type == DataGame.powerUpType.PT_TURBO_INVENCIBILITY)
		{
			time = dataGame.AddPowerUpOfType(type, increment_INVENCIVILITY);
			thrusters.SetActive(true);
			car.GetComponent<MovementCar>().startInvencibilityPowerSpeed(type);
		}
		else if (type == DataGame.powerUpType.PT_BULLET_TIME)
		{
			// Added first: BulletTime reads the slow-down and its length from the active power-up.
			time = dataGame.AddPowerUpOfType(type, increment_BULLET);
			bulletTime.startBulletTime();
		}
		else
		{
			time = dataGame.AddPowerUpOfType(type, increment_MAGNETISM);
			magnetism.SetActive(true);
			particlesMagnet.Play();
		}

		SInvokeManager.GetInstance().invokeMethod(gameObject, "stopPowerUp", time, new object[] { type });
	}

	void stopPowerUp(object[] parameters)
	{
		DataGame.powerUpType type = (DataGame.powerUpType)parameters[0];
		if (type == DataGame.powerUpType.PT_TURBO_INVENCIBILITY)
		{
			endTurbo();
		}
		else if (type == DataGame.powerUpType.PT_BULLET_TIME)
		{
			bulletTime.stopBulletTime();
		}
		else
		{
			magnetism.SetActive(false);
			particlesMagnet.Stop();
		}
	}

	/// <summary>
	/// Ends the turbo power-up at once (the car calls it when it enters mud), with its pending stop.
	/// </summary>
	public void stopPowerUpTurbo()
	{
		SInvokeManager.GetInstance().cancelInvoke("stopPowerUp", DataGame.powerUpType.PT_TURBO_INVENCIBILITY);
		endTurbo();
	}

	// The pending stop ends the turbo here without cancelling itself: SInvokeManager is still walking its list.
	void endTurbo()
	{
		dataGame.RemovePowerUpOfType(DataGame.powerUpType.PT_TURBO_INVENCIBILITY);
		thrusters.SetActive(false);
		car.GetComponent<MovementCar>().obstaclesBreak();
	}
}
