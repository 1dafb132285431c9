/// <summary>
/// Raises the shared comboDamageMultiplier by a fixed percent, or by an override FloatInterface's
/// value, for as long as the outcome is active, provided the skill condition held at activation.
/// </summary>
public class SO_AugmentComboEffect : SkillOutcome
{
	private FloatInterface _overrideFloatInterface;

	private float _percentage;

	private OBDEZA.MFloatParam _e_oneSkillIncreasePercent = new OBDEZA.MFloatParam();

	/// <summary>
	/// Records whether _Activate added anything, so _DeActivate subtracts only then.
	/// </summary>
	private bool _actualActivated;

	private float _oneSkillIncreasePercent
	{
		get
		{
			return _e_oneSkillIncreasePercent.Value;
		}
		set
		{
			_e_oneSkillIncreasePercent.Value = value;
		}
	}

	public SO_AugmentComboEffect(float oneSkillIncreasePercent, FloatInterface overrideFloatInterface = null)
	{
		_oneSkillIncreasePercent = oneSkillIncreasePercent;
		_overrideFloatInterface = overrideFloatInterface;
	}

	protected override void _Activate()
	{
		if (!_isValidDelegate())
		{
			_actualActivated = false;
			return;
		}
		_actualActivated = true;
		// The applied amount is kept in _percentage so that deactivation subtracts exactly what
		// was added here, rather than reading the override again.
		_percentage = _oneSkillIncreasePercent;
		if (_overrideFloatInterface != null)
		{
			_overrideFloatInterface.Activate(null);
			_percentage = _overrideFloatInterface.Value;
		}
		// The multiplier is replaced by a new MFloatParam holding the sum, not changed in place.
		Puzzle.protectedData.comboDamageMultiplier = new OBDEZA.MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value + _percentage);
	}

	protected override void _DeActivate()
	{
		if (_actualActivated)
		{
			Puzzle.protectedData.comboDamageMultiplier = new OBDEZA.MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value - _percentage);
		}
	}
}
