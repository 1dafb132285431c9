/// <summary>
/// Active skill: for numOfTurn rounds the chosen members (type/args, or getPlayersObj) attack
/// again every frequency combos, through an ExtraAttackStatus_V2 on the caster; skillOutcome,
/// overrideAttackElement and the other settings go to the status and are read back on restore.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class ExtraAttackAS_V2 : PlayerStatusActiveSkill
{
	public PlayerMonsterGetType _type;
	public int[] _args;
	public GetPlayersObj _getPlayersObj;
	public SkillOutcome _skillOutcome;
	public int[] _overrideAttackElement;
	readonly IconIndex _iconIndex;
	readonly int _frequency;
	readonly bool _isForceExtraFullAttack;
	readonly int _powerType;

	public ExtraAttackAS_V2(PlayerMonsterGetType type, int[] args, IconIndex iconIndex, int numOfTurn, int frequency, int id, GetPlayersObj getPlayersObj = null,
		SkillOutcome skillOutcome = null, bool isForceExtraFullAttack = false, int powerType = -1, int[] grouping = null, int[] overrideAttackElement = null)
	{
		_type = type;
		_args = args;
		_iconIndex = iconIndex;
		_numOfTurn = numOfTurn;
		_frequency = frequency;
		_id = id;
		_getPlayersObj = getPlayersObj;
		_skillOutcome = skillOutcome;
		_isForceExtraFullAttack = isForceExtraFullAttack;
		_powerType = powerType;
		_grouping = grouping;
		_overrideAttackElement = overrideAttackElement;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new ExtraAttackStatus_V2(playerMonster, _type, _args, _iconIndex, _numOfTurn, _frequency, _id, _getPlayersObj,
			_skillOutcome, _isForceExtraFullAttack, _powerType, (int[])_grouping, _overrideAttackElement), true);
	}
}
