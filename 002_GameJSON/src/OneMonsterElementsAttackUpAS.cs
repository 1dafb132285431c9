/// <summary>
/// Like OneMonsterAttackUpAS, but only members of the listed elements get the attack raise: the
/// caster gets a OneMonsterElementsAttackUpStatus for numOfTurn rounds. GetElement, GetType and
/// GetAttackSequence hand the settings back for a restore.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class OneMonsterElementsAttackUpAS : PlayerStatusActiveSkill
{
	readonly int[] _element;
	readonly float _increasePercent;
	readonly int _type;
	readonly int _attackSequence;

	public OneMonsterElementsAttackUpAS(int[] element, float increasePercent, int numOfTurn, int id, int type = 0, int attackSequence = 0)
	{
		_element = element;
		_increasePercent = increasePercent;
		_numOfTurn = numOfTurn;
		_id = id;
		_type = type;
		_attackSequence = attackSequence;
	}

	public int[] GetElement
	{
		get { return _element; }
	}

	public new int GetType
	{
		get { return _type; }
	}

	public int GetAttackSequence
	{
		get { return _attackSequence; }
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new OneMonsterElementsAttackUpStatus(_element, _increasePercent, _numOfTurn, _id, playerMonsterInstance, _type, _attackSequence), true);
	}
}
