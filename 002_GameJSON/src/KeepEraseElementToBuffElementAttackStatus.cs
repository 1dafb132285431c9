using UnityEngine;

/// <summary>
/// A member's status that grows while the player keeps erasing one element: each round with a
/// combo of the element raises the members of that element's attack multiplier by step, up to
/// maxMultiplier; a round without resets it to 1. statusType tells the kinds apart (the skills
/// that fill it to the maximum look for type 1 or 3).
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where ConsecutiveDropAS fills a member's status of this type.
/// </summary>
public class KeepEraseElementToBuffElementAttackStatus : PlayerStatus
{
	readonly int _element;
	readonly int _statusType;
	readonly float _step;
	readonly float _maxMultiplier;
	float _currentMultiplier = 1f;
	bool _erasedThisRound;

	public KeepEraseElementToBuffElementAttackStatus(PlayerMonsterInstance playerMonsterInstance, int id, int element, int statusType, float step, float maxMultiplier)
	{
		_playerMonsterInstance = playerMonsterInstance;
		this.id = id;
		_element = element;
		_statusType = statusType;
		_step = step;
		_maxMultiplier = maxMultiplier;
		turnLeft = 999999;
	}

	public int GetElement() { return _element; }
	public int GetStatusType() { return _statusType; }
	public float GetMaxMultiplier() { return _maxMultiplier; }

	public void SetCurrentMultiplier(float multiplier)
	{
		_currentMultiplier = Mathf.Clamp(multiplier, 1f, _maxMultiplier);
	}

	public override void Activate()
	{
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
	}

	public override void DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == _element) _erasedThisRound = true;
	}

	void BeforeEndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved) return;
		SetCurrentMultiplier(_erasedThisRound ? _currentMultiplier + _step : 1f);
		_erasedThisRound = false;
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (attacker != null && attacker.mData.mElement == _element && _currentMultiplier > 1f)
		{
			damage *= _currentMultiplier;
		}
	}
}
