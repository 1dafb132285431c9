/// <summary>
/// Player status: for numOfTurn rounds the team's attacks on enemies of the element (0 = any) deal
/// extraAttackPercent more (0.5 = +50%).
/// </summary>
public class AddSpecificElementDamageStatus : PlayerStatus
{
	readonly int _element;
	readonly float _extraAttackPercent;

	public AddSpecificElementDamageStatus(int numOfTurn, int id, int element, float extraAttackPercent, PlayerMonsterInstance playerMonsterInstance, int[] grouping)
	{
		turnLeft = numOfTurn;
		_numOfTurn = numOfTurn;
		this.id = id;
		_element = element;
		_extraAttackPercent = extraAttackPercent;
		_playerMonsterInstance = playerMonsterInstance;
		this.grouping = grouping;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON020;
		// Subscribes to the shared static event. DeActivate must remove the same handler, or the
		// bonus stays active after the status ends.
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (attacker == null || enemyInstance == null) return;
		// An _element of 0 matches every enemy; otherwise only enemies whose mData.mElement equals
		// _element pass.
		if (_element != 0 && enemyInstance.mData.mElement != _element) return;
		// Multiplies the damage, so it compounds with other handlers on the event. For example,
		// 0.5 turns 1000 into 1500.
		damage *= 1f + _extraAttackPercent;
	}
}
