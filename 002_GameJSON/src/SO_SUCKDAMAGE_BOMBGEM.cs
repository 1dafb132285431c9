/// <summary>
/// Outcome of a bomb-gem boss (BombGemV2EA): while bombs are on the board (or always, when
/// onlyWhileBombOnBoard is false) the damage dealt to this enemy is taken away; with
/// healWhenSuck the enemy heals suckPercent of the absorbed damage (all of it when suckPercent
/// is 0). removeBombsOnDeath clears the bombs when the enemy dies.
/// </summary>
public class SO_SUCKDAMAGE_BOMBGEM : SkillOutcome
{
	readonly float _suckPercent;
	readonly bool _healWhenSuck;
	readonly bool _onlyWhileBombOnBoard;
	readonly bool _removeBombsOnDeath;
	BombGemV2EA _bossSkill;

	public SO_SUCKDAMAGE_BOMBGEM(float suckPercent, bool healWhenSuck, bool onlyWhileBombOnBoard, bool removeBombsOnDeath)
	{
		_suckPercent = suckPercent;
		_healWhenSuck = healWhenSuck;
		_onlyWhileBombOnBoard = onlyWhileBombOnBoard;
		_removeBombsOnDeath = removeBombsOnDeath;
	}

	protected override void _Activate()
	{
		_bossSkill = dqx as BombGemV2EA;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
		if (_removeBombsOnDeath && _enemyInstance != null)
		{
			_enemyInstance.dieEvent += DieFunc;
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
		if (_enemyInstance != null)
		{
			_enemyInstance.dieEvent -= DieFunc;
		}
	}

	void DieFunc(EnemyInstance enemyInstance)
	{
		if (_bossSkill != null)
		{
			_bossSkill.RemoveAllBomb(false);
		}
	}

	bool HasBomb()
	{
		if (_bossSkill == null) return false;
		_bossSkill.UpdateNumGemWithBomb();
		return _bossSkill.gemWithBombCounter > 0;
	}

	void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
	{
		if (_enemyInstance != enemyInstance)
		{
			return;
		}
		if (_onlyWhileBombOnBoard && !HasBomb())
		{
			return;
		}
		float sucked = damage;
		oldDamage = damage = 0;
		if (ifYesDoNotDisplayEffect || !_healWhenSuck)
		{
			return;
		}
		float heal = _suckPercent > 0 ? sucked * _suckPercent : sucked;
		if (heal > 0)
		{
			_enemyInstance.Heal(heal);
		}
	}
}
