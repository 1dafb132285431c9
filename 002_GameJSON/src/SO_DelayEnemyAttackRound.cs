/// <summary>
/// Delays the enemies' attacks: every battle-zone enemy (of the given element, -1 = any) gets
/// rounds added to its ready count.
/// </summary>
public class SO_DelayEnemyAttackRound : SkillOutcome
{
	readonly int _element;
	readonly int _rounds;

	public SO_DelayEnemyAttackRound(int element, int rounds)
	{
		_element = element;
		_rounds = rounds;
	}

	protected override void _Activate()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			if (enemy == null || enemy.isDead) continue;
			if (_element != -1 && enemy.mData.mElement != _element) continue;
			enemy.mData.mReadyRound += _rounds;
		}
	}

	protected override void _DeActivate()
	{
	}
}
