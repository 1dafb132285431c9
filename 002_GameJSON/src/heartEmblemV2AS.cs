/// <summary>
/// The heart emblem, second form: puts heartEmblemV2ASStatus on the team (recovery multiplied by
/// maxMultiplier while it lasts). Without a deActivateCondition the status ends on the first round
/// with no heart matched; with one, when the condition holds. The skill's outcome (if any) runs
/// while the status stands. A restored status finds this skill by its id to get the outcome and
/// the condition back.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class heartEmblemV2AS : PlayerStatusActiveSkill
{
	private readonly float _maxMultiplier;

	public SkillOutcome _skillOutcome;

	public readonly SkillCondition _deActivateCondition;

	public heartEmblemV2AS(float maxMultiplier, int id, SkillOutcome skillOutcome = null, SkillCondition deActivateCondition = null)
	{
		// The status groups as 30 (heartEmblemV2ASStatus.Activate sets the same).
		_grouping = new int[] { 30 };
		_id = id;
		_maxMultiplier = maxMultiplier;
		_skillOutcome = skillOutcome;
		_deActivateCondition = deActivateCondition;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		SkillInstance.lab.AddStatus(new heartEmblemV2ASStatus(_maxMultiplier, _id, _skillOutcome, playerMonster, _deActivateCondition));
	}
}
