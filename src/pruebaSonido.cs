/*
 * Raises count by 50 each frame and maps it to a difficulty level through meter thresholds in
 * MetersLevelFixed.
 */
using UnityEngine;

public class pruebaSonido : MonoBehaviour {
	
	[System.Serializable]
	public struct TypeMetersLevel
	{
		public int level;
		public int meters;
	}

	public TypeMetersLevel[] MetersLevelFixed;
	public TypeMetersLevel[] MetersLevelInfinite;

	private int count = 0;
	private int countInfiniteMeters = 0;
	private int maxMetersFixedLevel;
	private bool isMetersFixed = true;

	void Start () {
		// MetersLevelFixed must not be empty, or this index throws.
		maxMetersFixedLevel = MetersLevelFixed[MetersLevelFixed.Length-1].meters;
	}

	public int levelDifficulty ()
	{
		int levelDifficultyMeters = 1;
		int distance = count;

		if (isMetersFixed)
		{
			for (int i = 0; i < MetersLevelFixed.Length - 1; i++)
			{
				// A distance exactly on a threshold belongs to the band that ends there.
				if (distance > MetersLevelFixed[i].meters && distance <= MetersLevelFixed[i + 1].meters)
				{
					// With meters 0, 100, 300 and levels 1, 2, 3, a distance of 150 falls in the
					// band from 100 to 300 and returns 3.
					levelDifficultyMeters = MetersLevelFixed[i + 1].level;
					break;
				}

				if (distance > MetersLevelFixed[MetersLevelFixed.Length - 1].meters)
				{
					// Once the last threshold is passed the loop no longer runs, and every later
					// call returns 1.
					isMetersFixed = false;
				}
			}
		}
		return levelDifficultyMeters;
	}	

	// Update is called once per frame
	void Update () {
		count+=50;
		levelDifficulty();
	}
}
