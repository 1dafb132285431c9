/// <summary>
/// Valid while the value of a float source (e.g. FloatBaseOnGemAtePosition) is at least
/// threshold. The source is activated and deactivated with the condition.
/// </summary>
public class SC_FloatBaseOnGemAtePositionValueEqualOrGreaterThan : SkillCondition
{
	readonly FloatInterface _value;
	readonly float _threshold;

	public SC_FloatBaseOnGemAtePositionValueEqualOrGreaterThan(FloatInterface value, float threshold)
	{
		_value = value;
		_threshold = threshold;
	}

	protected override void _Activate()
	{
		if (_value != null) _value.Activate(playerMonsterInstance);
	}

	protected override void _DeActivate()
	{
		if (_value != null) _value.DeActivate();
	}

	public override bool IsValid()
	{
		return _value != null && _value.Value >= _threshold;
	}
}
