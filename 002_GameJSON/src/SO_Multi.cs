/// <summary>
/// Several outcomes behaving as one: activating it activates each with the same caster;
/// deactivating it deactivates them all.
/// </summary>
public class SO_Multi : SkillOutcome
{
	readonly SkillOutcome[] _skillOutcomes;

	public SO_Multi(SkillOutcome[] skillOutcomes)
	{
		_skillOutcomes = skillOutcomes ?? new SkillOutcome[0];
	}

	protected override void _Activate()
	{
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].Activate(null, _caster);
			}
		}
	}

	protected override void _DeActivate()
	{
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].DeActivate();
			}
		}
	}
}
