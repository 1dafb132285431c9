/// <summary>
/// When an outcome or attribute held by another one is triggered.
/// </summary>
public enum SkillActiviateTime
{
	None = 0,
	EnterBattleZone,
	EachRound,
	Each3Round,
	EnterBattleZone_And_EachRound,
	EnemyAttack,
	EnemyAttack_FirstOne,
	EnemyAttack_FirstOne_EvenMiss,
	EnemyHPBelow_FirstOnly,
	PlayerGetDamage,
	PlayerGetDamage_Once,
	PlayerGetDamage_PreEmptiveStrike,
	PlayerGetDamage_Until_Once,
	AnyEnemyDie,
	Deactive_BeforeEndWholeRound,
}
