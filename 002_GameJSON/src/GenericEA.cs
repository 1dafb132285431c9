/// <summary>
/// Enemy attribute made of outcomes, each paired with the condition at the same index. When the
/// enemy's attribute is activated the enemy shows the icon (unless NONE) and every outcome is
/// switched on for the enemy with its condition; when the attribute ends they are switched off.
/// The flags and the attribute id are kept as given for the callers that read them.
/// </summary>
public class GenericEA : NewEnemyAttribute
{
	public readonly IconIndex iconIndex;
	public readonly SkillCondition[] _skillConditions;
	public readonly SkillOutcome[] _skillOutcomes;
	public readonly bool flag0;
	public readonly bool flag1;
	public readonly bool flag2;
	public readonly bool flag3;
	public readonly bool flag4;
	public readonly int value0;
	/// <summary>The attribute's id (its description text).</summary>
	public readonly int attributeId;

	public GenericEA(IconIndex iconIndex, SkillCondition[] skillConditions, SkillOutcome[] skillOutcomes, bool flag0, bool flag1, bool flag2, bool flag3, int attributeId)
	{
		this.iconIndex = iconIndex;
		_skillConditions = skillConditions ?? new SkillCondition[0];
		_skillOutcomes = skillOutcomes ?? new SkillOutcome[0];
		this.flag0 = flag0;
		this.flag1 = flag1;
		this.flag2 = flag2;
		this.flag3 = flag3;
		this.attributeId = attributeId;
	}

	public GenericEA(IconIndex iconIndex, SkillOutcome skillOutcome, bool flag0, int value0, bool flag1, bool flag2, bool flag3, bool flag4, int attributeId)
		: this(iconIndex, null, new SkillOutcome[] { skillOutcome }, flag0, flag1, flag2, flag3, attributeId)
	{
		this.value0 = value0;
		this.flag4 = flag4;
	}

	protected override void _Activate()
	{
		if (_enemyInstance != null && iconIndex != IconIndex.NONE)
		{
			_enemyInstance.DisplayBossIcon(iconIndex);
		}
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				SkillCondition condition = i < _skillConditions.Length ? _skillConditions[i] : null;
				_skillOutcomes[i].Activate(condition, _enemyInstance, this);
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
