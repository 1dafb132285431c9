/// <summary>
/// Active skill: the caster gets an AddXBaseOnEnemyKillPlayerStatus for numOfTurn rounds, which
/// raises attack and recovery and changes damage taken with each enemy killed.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class AddXBaseOnEnemyKillPlayerStatusAS : PlayerStatusActiveSkill
{
	public float _attackRate;
	public float _recoverRate;
	public float _damageTakenRate;
	public SkillOutcome _extraSkillOutcome;
	public IconIndex _iconIndex;

	public AddXBaseOnEnemyKillPlayerStatusAS(int[] grouping, int id, int numOfTurn, IconIndex iconIndex, float attackRate, float recoverRate = 0f, float damageTakenRate = 0f, SkillOutcome extraSkillOutcome = null)
	{
		_grouping = grouping;
		_id = id;
		_numOfTurn = numOfTurn;
		_iconIndex = iconIndex;
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_damageTakenRate = damageTakenRate;
		_extraSkillOutcome = extraSkillOutcome;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new AddXBaseOnEnemyKillPlayerStatus(playerMonster, _attackRate, _recoverRate, _damageTakenRate, _extraSkillOutcome, (int[])_grouping, _numOfTurn, _id, _iconIndex), true);
	}
}
