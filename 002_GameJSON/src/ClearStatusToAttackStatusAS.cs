/// <summary>
/// Active skill: the caster gets a ClearStatusToAttackStatus, which turns the statuses it clears
/// into an attack (baseDamage plus addDamage per status, at most maxDamage) in the element.
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class ClearStatusToAttackStatusAS : PlayerStatusActiveSkill
{
	public IconIndex _iconIndex;
	public float _baseDamage;
	public float _addDamage;
	public float _maxDamage;
	public int _element;
	public int _count;
	public bool _isConsiderDefence;

	public ClearStatusToAttackStatusAS(int[] grouping, IconIndex iconIndex, int numOfTurn, int id, float baseDamage, float addDamage, float maxDamage, int element, int count = 0, bool isConsiderDefence = true)
	{
		_grouping = grouping;
		_iconIndex = iconIndex;
		_numOfTurn = numOfTurn;
		_id = id;
		_baseDamage = baseDamage;
		_addDamage = addDamage;
		_maxDamage = maxDamage;
		_element = element;
		_count = count;
		_isConsiderDefence = isConsiderDefence;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		SkillInstance.lab.AddStatus(new ClearStatusToAttackStatus(playerMonster, (int[])_grouping, _iconIndex, _numOfTurn, _id, _baseDamage, _addDamage, _maxDamage, _element, _count, _isConsiderDefence), true);
	}
}
