/*
 * Float counter that starts at initialValue and reports whether it meets a comparison against
 * activeValue. As a struct it is copied on assignment, so updates made through a copy leave the
 * stored counter unchanged.
 */
using UnityEngine;

public struct Counter {

	public enum Activation
	{
		ACTIVE_IF_EQUALS_TO,
		ACTIVE_IF_DIFERENT_TO,
		ACTIVE_IF_GREATER_OR_EQUALS_TO,
		ACTIVE_IF_LESS_OR_EQUALS_TO,
		ACTIVE_IF_GREATER_THAN,
		ACTIVE_IF_LESS_THAN
	}

	private string name;
	private float initialValue;
	private float value;
	private Activation active;
	private float activeValue;

	/// <summary>
	/// value starts equal to initialValue, which reset restores.
	/// </summary>
	public Counter(string name, float initialValue, Activation active, float activeValue)
	{
		this.name = name;
		this.initialValue = initialValue;
		value = initialValue;
		this.active = active;
		this.activeValue = activeValue;
	}

	/// <summary>
	/// Both numbers are floored, so 2.7 of 5.0 shows as 2/5.
	/// </summary>
	public string GetIntProgress()
	{
		int current = Mathf.FloorToInt(value);
		int target = Mathf.FloorToInt(activeValue);
		return current.ToString() + "/" + target.ToString();
	}

	/// <summary>
	/// Returns a fraction, not a percentage: 3 of 4 gives 0.75. With activeValue 0, float division
	/// yields infinity or NaN.
	/// </summary>
	public float GetPerCentProgress()
	{
		return value / activeValue;
	}

	public void reset()
	{
		value = initialValue;
	}

	public bool isActive()
	{
		bool result = false;
		switch (active)
		{
			case Activation.ACTIVE_IF_EQUALS_TO:
				// Compares floats exactly; for example, ten increments of 0.1 need not equal 1.0.
				result = value == activeValue;
				break;
			case Activation.ACTIVE_IF_DIFERENT_TO:
				result = value != activeValue;
				break;
			case Activation.ACTIVE_IF_GREATER_OR_EQUALS_TO:
				result = value >= activeValue;
				break;
			case Activation.ACTIVE_IF_LESS_OR_EQUALS_TO:
				result = value <= activeValue;
				break;
			case Activation.ACTIVE_IF_GREATER_THAN:
				result = value > activeValue;
				break;
			case Activation.ACTIVE_IF_LESS_THAN:
				result = value < activeValue;
				break;
		}
		return result;
	}

	public void setValue(float value)
	{
		this.value = value;
	}

	public void incrementValue(float value = 1.0f)
	{
		this.value += value;
	}

	public void dencrementValue(float value = 1.0f)
	{
		this.value -= value;
	}

	public float getValue()
	{
		return value;
	}

	public override string ToString()
	{
		return string.Format("[Counter] " + name);
	}
}
