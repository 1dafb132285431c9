/// <summary>
/// Table values the skills name through TableData: AttackType.DirectDamage is the attack-kind
/// number of damage dealt straight to an enemy (a counter or retribution), the 32 the battle passes
/// for such hits.
/// </summary>
public static class TableData
{
	public static class AttackType
	{
		public const int DirectDamage = 32;
	}
}
