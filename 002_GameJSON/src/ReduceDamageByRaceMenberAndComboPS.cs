/*
 * Subscribes its four handlers to SkillInstance events in _Activate and removes them in
 * DeActivate. Erased combos add to a counter during the round, and the start of new gems moving
 * down ends the first detection. The round end resets both. The player-damage hook applies the
 * count each time damage is altered.
 */
using UnityEngine;

/// <summary>
/// Team skill: damage taken is cut by (per-combo share x combos made this round), the share
/// coming from the race-member count (FloatBaseOnRace), never more than maxReduce.
/// countDropCombo lets combos after the first detection count too.
/// </summary>
public class ReduceDamageByRaceMenberAndComboPS : PartySkill
{
	readonly float _maxReduce;
	readonly FloatInterface _reducePerCombo;
	readonly bool _countDropCombo;
	int _comboCount;
	bool _isDuringFirstDetect = true;

	public ReduceDamageByRaceMenberAndComboPS(float maxReduce, FloatInterface reducePerCombo, bool countDropCombo = true)
	{
		_maxReduce = maxReduce;
		_reducePerCombo = reducePerCombo;
		_countDropCombo = countDropCombo;
	}

	protected override void _Activate()
	{
		if (_reducePerCombo != null) _reducePerCombo.Activate();
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		if (_reducePerCombo != null) _reducePerCombo.DeActivate();
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// With countDropCombo false, only combos before the first new-gem drop count.
		if (_isDuringFirstDetect || _countDropCombo)
		{
			_comboCount++;
		}
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	/// <summary>
	/// Each round starts from zero combos and a fresh first detection.
	/// </summary>
	void EndWholeRoundFunc()
	{
		_comboCount = 0;
		_isDuringFirstDetect = true;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Only negative damage is reduced; zero or positive damage, ignore flags, and a missing
		// share leave it as it is.
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage) || damage >= 0 || _reducePerCombo == null)
		{
			return;
		}
		// With a share of 0.05, 6 combos and maxReduce 0.5, reduce is min(0.5, 0.3) = 0.3, so
		// damage -1000 becomes -700. With 12 combos the cap gives -500.
		float reduce = Mathf.Min(_maxReduce, _reducePerCombo.Value * _comboCount);
		if (reduce > 0f)
		{
			// A reduce above 1 would flip the sign of damage, so maxReduce is meant to stay in 0
			// to 1.
			damage *= 1f - reduce;
		}
	}
}
