/// <summary>
/// Player status: for numOfTurn rounds the caster attacks once more after the team's attack, with
/// extraAttackPercent of its attack, on the current target.
/// </summary>
public class ExtraFullAttackStatus : PlayerStatus
{
	/// <summary>
	/// This is the fraction of the caster's mAttack dealt by the extra hit; a value that makes the
	/// damage zero or less skips the hit.
	/// </summary>
	readonly float _extraAttackPercent;

	public ExtraFullAttackStatus(int numOfTurn, int id, float extraAttackPercent, PlayerMonsterInstance playerMonsterInstance)
	{
		turnLeft = numOfTurn;
		_numOfTurn = numOfTurn;
		this.id = id;
		_extraAttackPercent = extraAttackPercent;
		_playerMonsterInstance = playerMonsterInstance;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON020;
		// DeActivate must remove this same handler, or the hit keeps firing after the status ends.
		SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
	}

	void FinishDamageEnemyFunc(ref float delayTime)
	{
		// Rounds in which no gems were moved grant no extra hit.
		if (_playerMonsterInstance == null || !Puzzle.protectedData.haveMoved) return;
		float damage = _playerMonsterInstance.mData.mAttack * _extraAttackPercent;
		if (damage <= 0) return;
		// Hits only the first enemy in list order that is alive and not waiting to die, then
		// stops. The delay is raised to at least 0.6 s so the hit has time to play.
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			if (enemy == null || enemy.isDead || enemy.waitingToDie) continue;
			Labyrinth.PlayerMonsterAttack(enemy, _playerMonsterInstance, damage, true, false, true, _playerMonsterInstance.mData.mElement, AttackType.normalAttack);
			if (delayTime < 0.6f) delayTime = 0.6f;
			break;
		}
	}
}
