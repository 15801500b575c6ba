using UnityEngine;

/// <summary>
/// Difficulty level by distance run. Each entry's level lasts up to its meters. Past the last fixed
/// entry the infinite table repeats, starting again every time its last meters are run.
/// </summary>
public class ManagerLevelMeters : MonoBehaviour
{
	public GameObject car;
	public DemoScene.TypeMetersLevel[] MetersLevelFixed;
	public DemoScene.TypeMetersLevel[] MetersLevelInfinite;

	public int levelDifficulty()
	{
		// The run's distance, as the HUD counts it: where the car is plus the distance it continued from.
		int distance = (int)car.transform.position.x + permanentVariables.GetInstance().distance;
		int maxMetersFixedLevel = MetersLevelFixed[MetersLevelFixed.Length - 1].meters;

		if (distance <= maxMetersFixedLevel)
			return levelOf(MetersLevelFixed, distance);

		return levelOf(MetersLevelInfinite, (distance - maxMetersFixedLevel) % MetersLevelInfinite[MetersLevelInfinite.Length - 1].meters);
	}

	int levelOf(DemoScene.TypeMetersLevel[] table, int distance)
	{
		int i = 0;
		while (distance > table[i].meters)
			i++;
		return table[i].level;
	}
}
