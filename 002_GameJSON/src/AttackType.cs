/// <summary>
/// The kinds of attack on an enemy, as bits of the attackType number the damage events pass on (-1: not
/// said). A test takes a mask of kinds.
/// </summary>
public static class AttackType
{
	/// <summary>
	/// Damage of an active skill.
	/// </summary>
	public const int eSkill = 1;

	/// <summary>
	/// The attack gems give when they are eaten.
	/// </summary>
	public const int EAT_GEM_ATTACK = 4;

	/// <summary>
	/// A team member's normal attack.
	/// </summary>
	public const int normalAttack = 8;

	/// <summary>
	/// True when attackType is one of the kinds in mask.
	/// </summary>
	public static bool IsAttackType(int mask, int attackType)
	{
		if (attackType == -1)
		{
			return false;
		}
		return (mask & attackType) != 0;
	}

	public static bool IsActiveSkillDamage(int attackType)
	{
		return IsAttackType(eSkill, attackType);
	}
}
