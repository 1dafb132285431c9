using UnityEngine;

/// <summary>
/// Player status that grows while the player keeps making combos: every round with at least
/// requiredCombo combos raises the caster's attack multiplier by step (at most maxMultiplier); a
/// round with fewer resets it. It stands until the battle ends.
/// </summary>
public class IncreaseAttackIfContinueComboStatus : PlayerStatus
{
	readonly int _requiredCombo;
	readonly float _step;
	readonly float _maxMultiplier;
	float _multiplier = 1f;
	int _combosThisRound;

	public IncreaseAttackIfContinueComboStatus(PlayerMonsterInstance playerMonsterInstance, int id, int requiredCombo = 5, float step = 0.5f, float maxMultiplier = 3f)
	{
		_playerMonsterInstance = playerMonsterInstance;
		this.id = id;
		_requiredCombo = requiredCombo;
		_step = step;
		_maxMultiplier = maxMultiplier;
		turnLeft = 999999;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON070;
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
		_combosThisRound++;
	}

	void BeforeEndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved) return;
		_multiplier = _combosThisRound >= _requiredCombo ? Mathf.Min(_maxMultiplier, _multiplier + _step) : 1f;
		_combosThisRound = 0;
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (attacker == _playerMonsterInstance && _multiplier > 1f)
		{
			damage *= _multiplier;
		}
	}
}
