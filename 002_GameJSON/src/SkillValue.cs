/// <summary>
/// A number a skill reads during battle that is counted from battle events (SV_* subclasses):
/// Activate starts counting, DeActivate stops, GetValue reads the count.
/// </summary>
public abstract class SkillValue
{
	protected int _value;
	bool _activated;

	public void Activate()
	{
		if (_activated)
		{
			return;
		}
		_activated = true;
		_value = 0;
		_Activate();
	}

	public void DeActivate()
	{
		if (!_activated)
		{
			return;
		}
		_activated = false;
		_DeActivate();
	}

	public virtual int GetValue()
	{
		return _value;
	}

	protected virtual void _Activate()
	{
	}

	protected virtual void _DeActivate()
	{
	}
}
