/// <summary>
/// Team skill: at the end of each whole round the player heals percent % of the damage the team
/// dealt to enemies (of the given element, -1 = any) during it, at most maxHeal per round.
/// delayRound rounds pass before it starts. statusId names the effect for its icon.
/// </summary>
public class SuckBloodEachTurnBaseOnEnemy_TS : PartySkill
{
	readonly float _percent;
	readonly float _maxHeal;
	public readonly int _statusId;
	readonly int _element;
	readonly int _delayRound;
	float _damageThisRound;
	int _roundPassed;

	public SuckBloodEachTurnBaseOnEnemy_TS(float percent, float maxHeal, int statusId, int element = -1, int delayRound = 0)
	{
		_percent = percent;
		_maxHeal = maxHeal;
		_statusId = statusId;
		_element = element;
		_delayRound = delayRound;
	}

	protected override void _Activate()
	{
		_damageThisRound = 0f;
		_roundPassed = 0;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AfterDefenceFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AfterDefenceFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void AfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
	{
		if (attacker == null || damage <= 0) return;
		if (_element != -1 && element != _element) return;
		_damageThisRound += damage;
	}

	void EndWholeRoundFunc()
	{
		float heal = _damageThisRound * _percent / 100f;
		_damageThisRound = 0f;
		if (_roundPassed++ < _delayRound) return;
		if (heal > _maxHeal) heal = _maxHeal;
		if (heal <= 0 || PlayerData.mCurrentHP >= PlayerData.mMaxHP) return;
		if (heal > PlayerData.mMaxHP - PlayerData.mCurrentHP) heal = PlayerData.mMaxHP - PlayerData.mCurrentHP;
		Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
		Labyrinth.instance.ApplyEffectToPlayer(heal);
	}
}
