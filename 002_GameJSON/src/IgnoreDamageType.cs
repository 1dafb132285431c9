/// <summary>
/// Bits saying which damage reductions an attack on the player goes through: the ones passive skills give,
/// the ones active skills give.
/// </summary>
public static class IgnoreDamageType
{
	public const int PASSIVE_SKILL = 1;

	public const int ACTIVE_SKILL = 2;

	public static bool IsIgnoreReduceDamageForPassiveSkill(int ignoreReduceDamage)
	{
		return (ignoreReduceDamage & PASSIVE_SKILL) != 0;
	}

	public static bool IsIgnoreReduceDamageForActiveSkill(int ignoreReduceDamage)
	{
		return (ignoreReduceDamage & ACTIVE_SKILL) != 0;
	}
}
