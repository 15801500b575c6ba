using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the magnet power-up is active, pulls the registered nuts within reach toward its target
/// (the car's magnet), whose trigger then collects them.
/// </summary>
public class Magnetism : MonoBehaviour
{
	public GameObject target;
	public float radius = 20f;
	public float speed = 60f;
	private HashSet<GameObject> nuts = new HashSet<GameObject>();

	public void setNuts(GameObject nut)
	{
		nuts.Add(nut);
	}

	public void deleteNuts(GameObject nut)
	{
		nuts.Remove(nut);
	}

	void Update()
	{
		if (!DataGame.GetInstance().isPowerUpActive(DataGame.powerUpType.PT_MAGNETISM))
			return;

		Vector3 position = target.transform.position;
		foreach (GameObject nut in nuts)
		{
			if (Vector3.Distance(nut.transform.position, position) < radius)
				nut.transform.position = Vector3.MoveTowards(nut.transform.position, position, speed * Time.deltaTime);
		}
	}
}
