/// <summary>
/// Active skill: for numOfTurn rounds every attack hits all enemies (an AttackAllPlayerStatus on
/// the caster); skillOutcome, when given, runs with the status.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class AttackAllAS : PlayerStatusActiveSkill
{
	public SkillOutcome _skillOutcome;

	public AttackAllAS(int numOfTurn, int id, SkillOutcome skillOutcome = null)
	{
		_grouping = new[] { 9 };
		_numOfTurn = numOfTurn;
		_id = id;
		_skillOutcome = skillOutcome;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new AttackAllPlayerStatus(playerMonster, _numOfTurn, _id, _skillOutcome), true);
	}
}
