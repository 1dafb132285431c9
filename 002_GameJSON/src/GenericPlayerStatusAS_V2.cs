/// <summary>
/// Active skill that puts a NewPlayerStatus_V2 on the caster: while it lasts (numOfTurn rounds)
/// the outcomes run whenever the conditions hold; skillConditionToRemoveStatus ends it early.
/// The status reads the conditions and outcomes back from this skill when a game is restored.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class GenericPlayerStatusAS_V2 : PlayerStatusActiveSkill
{
	public IconIndex _iconIndex;
	public SkillCondition[] _skillCondition;
	public SkillOutcome[] _skillOutcome;
	public SkillCondition _skillConditionToRemoveStatus;
	public int _activateTime;

	public GenericPlayerStatusAS_V2(int[] grouping, IconIndex iconIndex, SkillCondition[] skillCondition, SkillOutcome[] skillOutcome, int numOfTurn, int id, SkillCondition skillConditionToRemoveStatus = null, int activateTime = 0)
	{
		_grouping = grouping;
		_iconIndex = iconIndex;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		_numOfTurn = numOfTurn;
		_id = id;
		_skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		_activateTime = activateTime;
	}

	public override bool CheckCanUse()
	{
		return base.CheckCanUse() && (_defaultPlayerMonsterInstance == null || _defaultPlayerMonsterInstance.playerCanUseSkill.isTrue);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new NewPlayerStatus_V2((int[])_grouping, _iconIndex, _skillCondition, _skillOutcome, _numOfTurn, _id, playerMonster, _skillConditionToRemoveStatus, false, 0, _activateTime), true);
	}
}
