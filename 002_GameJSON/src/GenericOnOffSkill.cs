/// <summary>
/// Builds an on/off active skill for the whole team from parallel arrays, where outcome i is paired
/// with condition i. Turning on activates each outcome with its condition for the given monster,
/// and turning off deactivates them all. Both loops run over _skillCondition.Length, so the outcome
/// array must be at least that long or indexing throws. The two short constructors wrap one or two
/// pairs. All three constructors set activeSkillType to 1 and store the group.
/// </summary>
public class GenericOnOffSkill : OnOffActiveSkill
{
	public IconIndex _iconIndex;

	public SkillCondition[] _skillCondition;

	public SkillOutcome[] _skillOutcome;

	public GenericOnOffSkill(OnOffActiveSkill.OnOffASGroup grouping, IconIndex iconIndex, SkillCondition skillCondition, SkillOutcome skillOutCome)
		: base(PlayerMonsterGetType.WHOLE_TEAM, null)
	{
		_skillCondition = new SkillCondition[1] { skillCondition };
		_skillOutcome = new SkillOutcome[1] { skillOutCome };
		onIconIndex = iconIndex;
		activeSkillType = 1;
		onOffASGroup = grouping;
	}

	public GenericOnOffSkill(OnOffActiveSkill.OnOffASGroup grouping, IconIndex iconIndex, SkillCondition skillCondition, SkillOutcome skillOutCome, SkillCondition skillCondition1, SkillOutcome skillOutCome1)
		: base(PlayerMonsterGetType.WHOLE_TEAM, null)
	{
		_skillCondition = new SkillCondition[2] { skillCondition, skillCondition1 };
		_skillOutcome = new SkillOutcome[2] { skillOutCome, skillOutCome1 };
		onIconIndex = iconIndex;
		activeSkillType = 1;
		onOffASGroup = grouping;
	}

	public GenericOnOffSkill(OnOffActiveSkill.OnOffASGroup grouping, IconIndex iconIndex, SkillCondition[] skillCondition, SkillOutcome[] skillOutCome)
		: base(PlayerMonsterGetType.WHOLE_TEAM, null)
	{
		_skillCondition = skillCondition;
		_skillOutcome = skillOutCome;
		onIconIndex = iconIndex;
		activeSkillType = 1;
		onOffASGroup = grouping;
	}

	protected override void ActivateToOn(PlayerMonsterInstance playerMonsterInstance)
	{
		for (int i = 0; i < _skillCondition.Length; i++)
		{
			_skillOutcome[i].Activate(_skillCondition[i], playerMonsterInstance, false);
		}
	}

	protected override void ActivateToOff()
	{
		for (int i = 0; i < _skillCondition.Length; i++)
		{
			_skillOutcome[i].DeActivate();
		}
	}
}
