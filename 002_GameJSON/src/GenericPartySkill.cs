/// <summary>
/// Team skill made of outcomes, each paired with the condition at the same index (a missing or
/// null condition means none). On activation every outcome is switched on as a passive-skill
/// outcome with its condition, which the outcome checks itself; DeActivate switches them off.
/// </summary>
public class GenericPartySkill : PartySkill
{
	public SkillOutcome[] _skillOutcomes;
	public SkillCondition[] _skillConditions;

	public GenericPartySkill(SkillOutcome skillOutcome)
		: this(new SkillCondition[1], new SkillOutcome[] { skillOutcome })
	{
	}

	public GenericPartySkill(SkillOutcome[] skillOutcomes)
		: this(new SkillCondition[skillOutcomes.Length], skillOutcomes)
	{
	}

	public GenericPartySkill(SkillCondition skillCondition, SkillOutcome skillOutcome)
		: this(new SkillCondition[] { skillCondition }, new SkillOutcome[] { skillOutcome })
	{
	}

	public GenericPartySkill(SkillCondition[] skillConditions, SkillOutcome[] skillOutcomes)
	{
		_skillConditions = skillConditions ?? new SkillCondition[0];
		_skillOutcomes = skillOutcomes ?? new SkillOutcome[0];
	}

	SkillCondition ConditionAt(int i)
	{
		return i < _skillConditions.Length ? _skillConditions[i] : null;
	}

	protected override void _Activate()
	{
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].Activate(ConditionAt(i), null, true);
			}
		}
	}

	public override void DeActivate()
	{
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].DeActivate();
			}
		}
	}

	/// <summary>
	/// Each condition's then each outcome's state, index by index; _Load reads them in the same
	/// order.
	/// </summary>
	protected override int[] _Save()
	{
		int[] data = new int[256];
		int index = 0;
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			SkillCondition condition = ConditionAt(i);
			if (condition != null)
			{
				condition.Save(data, ref index);
			}
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].Save(data, ref index);
			}
		}
		int[] result = new int[index];
		System.Array.Copy(data, result, index);
		return result;
	}

	protected override void _Load(int[] saveArray)
	{
		int index = 0;
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			SkillCondition condition = ConditionAt(i);
			if (condition != null)
			{
				condition.Load(saveArray, ref index);
			}
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].Load(saveArray, ref index);
			}
		}
	}
}
