/*
 * Named on/off flag that starts inactive; being a struct, calls on a copy leave the original
 * untouched.
 */
using UnityEngine;

public struct State {

	private string name;
	private bool _isActive;

	public State(string name)
	{
		this.name = name;
		_isActive = false;
	}

	public void active()
	{
		_isActive = true;
	}

	public void deactive()
	{
		_isActive = false;
	}

	public bool isActive()
	{
		return _isActive;
	}

	public override string ToString()
	{
		return string.Format("[State] " + name);
	}
}
