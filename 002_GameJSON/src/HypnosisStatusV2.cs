/// <summary>
/// HypnosisStatus (the enemy sleeps and does not attack) that can also wake up when hit by the
/// attack of dropped gems (willWakeUpByDropGemAttack), and runs extraSO on the enemy while it
/// sleeps.
/// </summary>
public class HypnosisStatusV2 : HypnosisStatus
{
	readonly bool _willWakeUpByDropGemAttack;
	readonly SkillOutcome _extraSO;
	bool _isDuringFirstDetect = true;

	public HypnosisStatusV2(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, bool willWakeUpWhenAttacked, bool willWakeUpByDropGemAttack, bool useEffect, SkillOutcome extraSO = null)
		: base(playerMonsterInstance, numOfTurn, id, willWakeUpWhenAttacked, useEffect)
	{
		_willWakeUpByDropGemAttack = willWakeUpByDropGemAttack;
		_extraSO = extraSO;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		base.Activate(enemyInstance);
		_isDuringFirstDetect = true;
		if (_willWakeUpByDropGemAttack)
		{
			SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			SkillInstance.alterToEnemyDamageAfterDefenceEvent += AfterDefenceFunc;
		}
		if (_extraSO != null)
		{
			_extraSO.Activate(enemyInstance);
		}
	}

	public override void DeActivate()
	{
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AfterDefenceFunc;
		if (_extraSO != null)
		{
			_extraSO.DeActivate();
		}
		base.DeActivate();
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		_isDuringFirstDetect = true;
	}

	void AfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
	{
		// A hit during the drop combos (after the first detection) wakes the enemy: the status
		// ends at the next round end.
		if (enemyInstance == _defaultEnemyInstance && !_isDuringFirstDetect && damage > 0)
		{
			turnLeft = 0;
		}
	}
}
