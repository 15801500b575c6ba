using System.Collections;
using UnityEngine;

/// <summary>
/// Launches the runners the car can pick up: Pato and Elly, when the save has bought them, and
/// now and then the key. A rider who fell off after a crash runs again, and so does one the car
/// left behind; a key left behind is lost.
/// </summary>
public class ManagerCharacterRunning : MonoBehaviour
{
	public GameObject car;
	public MovementCharacterRunning patoRunning;
	public MovementCharacterRunning ellyRunning;
	public MovementCharacterRunning keyRunning;
	public bool isKeyActive;
	public float timeFirstLaunch = 5f;
	public float timeRelaunch = 3f;
	public float timeCheckKey = 20f;
	public int incrementKeyProbability = 10;
	public float distanceBehindCar = 60f;
	private MovementCharacterRunning[] runners;
	private bool started;

	void Start()
	{
		runners = new MovementCharacterRunning[] { patoRunning, ellyRunning, keyRunning };
	}

	void launchPassengers()
	{
		if (SGamePackageSaveNew.GetInstance().runningPato)
			launch(patoRunning);
		if (SGamePackageSaveNew.GetInstance().runningElly)
			launch(ellyRunning);
	}

	/// <summary>
	/// keyProbability is a percentage kept in the save: it grows on every check without a key and
	/// a picked-up key lowers it.
	/// </summary>
	void launchKey()
	{
		if (isKeyActive)
			return;

		if (Random.Range(0, 100) < SGamePackageSaveNew.GetInstance().keyProbability)
		{
			isKeyActive = true;
			launch(keyRunning);
		}
		else
		{
			SGamePackageSaveNew.GetInstance().keyProbability += incrementKeyProbability;
		}
	}

	void launch(MovementCharacterRunning runner)
	{
		runner.gameObject.SetActive(true);
		runner.startRunning(car.transform.position);
	}

	public void relaunchPlayerRunning(playerRunning player)
	{
		StartCoroutine(relaunch(player == playerRunning.PR_PATO ? patoRunning : ellyRunning));
	}

	IEnumerator relaunch(MovementCharacterRunning runner)
	{
		yield return new WaitForSeconds(timeRelaunch);
		launch(runner);
	}

	public void stopAllPlayersRunning()
	{
		CancelInvoke();
		StopAllCoroutines();
		foreach (MovementCharacterRunning runner in runners)
		{
			if (runner.gameObject.activeSelf)
				runner.hidePlayerRunning();
		}
		isKeyActive = false;
	}

	void Update()
	{
		// Runners start once the intro is over and the car drives.
		if (!started && !permanentVariables.GetInstance().showIntro)
		{
			started = true;
			Invoke("launchPassengers", timeFirstLaunch);
			InvokeRepeating("launchKey", timeCheckKey, timeCheckKey);
		}

		foreach (MovementCharacterRunning runner in runners)
		{
			if (runner.gameObject.activeSelf && runner.transform.position.x < car.transform.position.x - distanceBehindCar)
			{
				if (runner == keyRunning)
				{
					runner.hidePlayerRunning();
					isKeyActive = false;
				}
				else
				{
					runner.startRunning(car.transform.position);
				}
			}
		}
	}
}
