using UnityEngine;

/// <summary>
/// Nuts of the current run: counts what nuts and combos give, shows it on the HUD and feeds the
/// quests' "coins" counter.
/// </summary>
public class recollectNuts : MonoBehaviour
{
	public UIGameVariables uiVariables;
	private int coins;
	private float nutsMultiplier = 1.0f;

	void Start()
	{
		// The nuts already laid in the scene count for this run and can be pulled by its magnet.
		Magnetism magnetism = FindObjectOfType<Magnetism>();
		foreach (CoinPickup nut in FindObjectsOfType<CoinPickup>())
		{
			nut.setMagnetismAndNuts(this, magnetism);
			nut.activeNuts(true);
		}
	}

	/// <summary>
	/// A continued run starts from the nuts it already had.
	/// </summary>
	public void setInitCoins(int value)
	{
		coins = value;
	}

	/// <summary>
	/// The car gives an increment: 0 keeps each pickup as it is, 0.5 gives half as much again.
	/// </summary>
	public void setNutsMultiplier(float increment)
	{
		nutsMultiplier = 1.0f + increment;
	}

	public void addCoins(int value)
	{
		int amount = (int)(value * nutsMultiplier);
		coins += amount;
		uiVariables.Nuts = coins;
		Achieve.GetInstance().incrementCounter("coins", amount);
	}

	public int getCoins()
	{
		return coins;
	}
}
