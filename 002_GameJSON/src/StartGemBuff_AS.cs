/// <summary>
/// Active skill: the caster gets a StartGemBuffStatus that places the start-point buff gems
/// (gemPattern) for numOfTurn rounds. GetStatuses hands the gem statuses back for a restore.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class StartGemBuff_AS : PlayerStatusActiveSkill
{
	readonly IconIndex _iconIndex;
	readonly int _gemPattern;
	readonly StartPointBuffGemStatus[] _gemStatus;

	public StartGemBuff_AS(int id, int[] grouping, int numOfTurn, IconIndex iconIndex, int gemPattern, StartPointBuffGemStatus[] gemStatus)
	{
		_id = id;
		_grouping = grouping;
		_numOfTurn = numOfTurn;
		_iconIndex = iconIndex;
		_gemPattern = gemPattern;
		_gemStatus = gemStatus ?? new StartPointBuffGemStatus[0];
	}

	public StartPointBuffGemStatus[] GetStatuses()
	{
		return _gemStatus;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new StartGemBuffStatus(_id, (int[])_grouping, _numOfTurn, _iconIndex, _gemPattern, _gemStatus, playerMonster), true);
	}
}
