/// <summary>
/// Attack-kind numbers of the team's own attacks: counter is a hit answering an enemy attack,
/// dealt as direct damage (TableData.AttackType.DirectDamage).
/// </summary>
public static class PlayerMonsterAttackType
{
	public const int normal = global::AttackType.normalAttack;
	public const int counter = TableData.AttackType.DirectDamage;
}
