/// <summary>
/// Chains (blocks) the active skills of the chosen members, like BlockActiveSkill_EA, whose lock,
/// chain effect, unlock and save it uses. The targets come from getPlayersObj (whole team when
/// null). useAsWaveSkill marks a wave-skill block: with blockForever it is never lifted, so a
/// skill that frees chained members cannot help while the monster is locked.
/// </summary>
public class BlockSomeActiveSkillEA : BlockActiveSkill_EA
{
	public readonly bool _useAsWaveSkill;
	public readonly int _delayRound;
	public readonly int _numOfTarget;
	public readonly bool _blockOnEnterBattleZone;
	public readonly bool _showChain;
	public readonly bool _unlockWhenEnemyDie;

	public BlockSomeActiveSkillEA(int miniRound, int maxRound, bool blockForever, int delayRound, int numOfTarget,
		SkillOutcome skillOutcome, GetPlayersObj getPlayersObj,
		bool blockOnEnterBattleZone = true, bool showChain = true, bool useAsWaveSkill = false, bool unlockWhenEnemyDie = false)
		: base(miniRound, maxRound, blockForever, skillOutcome, getPlayersObj)
	{
		_delayRound = delayRound;
		_numOfTarget = numOfTarget;
		_blockOnEnterBattleZone = blockOnEnterBattleZone;
		_showChain = showChain;
		_useAsWaveSkill = useAsWaveSkill;
		_unlockWhenEnemyDie = unlockWhenEnemyDie;
	}
}
