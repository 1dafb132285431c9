/// <summary>
/// Active skill: for numOfTurn rounds enemies cannot use attributes of the given type (blockRate
/// -1 blocks them always), through a BlockEnemeyAttributePlayerStatus on the caster.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class BlockEnemeyAttributeAS : PlayerStatusActiveSkill
{
	public EnemyAttributeType _enemyAttributeType;
	public int _blockRate;

	public BlockEnemeyAttributeAS(EnemyAttributeType enemyAttributeType, int blockRate, int[] grouping, int numOfTurn, int id)
	{
		_enemyAttributeType = enemyAttributeType;
		_blockRate = blockRate;
		_grouping = grouping;
		_numOfTurn = numOfTurn;
		_id = id;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new BlockEnemeyAttributePlayerStatus(playerMonster, _enemyAttributeType, _blockRate, (int[])_grouping, _numOfTurn, _id), true);
	}
}
