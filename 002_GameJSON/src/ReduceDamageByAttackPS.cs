/*
 * Scales each hit the player takes by a share worked out again at that moment from the team's
 * current attack. _Activate subscribes to the damage event and DeActivate unsubscribes, so the
 * reduction holds only between the two calls.
 */
using UnityEngine;

/// <summary>
/// Team skill: once the team's total attack reaches baseAttack, damage taken is cut by
/// baseReduce, plus reduceStep for every further attackStep of attack, never more than maxReduce.
/// Example: 9000, 0.1, 1000, 0.1, 0.4 with 11500 attack gives 0.1 + 2 x 0.1 = 0.3.
/// </summary>
public class ReduceDamageByAttackPS : PartySkill
{
	readonly float _baseAttack;
	readonly float _baseReduce;
	readonly float _attackStep;
	readonly float _reduceStep;
	readonly float _maxReduce;

	public ReduceDamageByAttackPS(float baseAttack, float baseReduce, float attackStep, float reduceStep, float maxReduce)
	{
		_baseAttack = baseAttack;
		_baseReduce = baseReduce;
		_attackStep = attackStep;
		_reduceStep = reduceStep;
		_maxReduce = maxReduce;
	}

	public float GetReducePercent()
	{
		float total = 0f;
		if (Labyrinth.LevelPlayerMonster != null)
		{
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				// Adds up the current attack of each member present, skipping empty slots, so
				// buffs gained since activation count.
				if (Labyrinth.LevelPlayerMonster[i] != null) total += Labyrinth.LevelPlayerMonster[i].mData.mAttack;
			}
		}
		// Below baseAttack nothing is cut, not even baseReduce.
		if (total < _baseAttack) return 0f;
		// With attackStep zero or less no steps are counted, so the share stays at baseReduce.
		float steps = _attackStep > 0 ? Mathf.Floor((total - _baseAttack) / _attackStep) : 0f;
		return Mathf.Min(_maxReduce, _baseReduce + steps * _reduceStep);
	}

	protected override void _Activate()
	{
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Only negative damage is scaled; zero or positive values pass unchanged.
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage) || damage >= 0)
		{
			return;
		}
		float reduce = GetReducePercent();
		if (reduce > 0f)
		{
			// Example: a share of 0.3 turns -1000 into -700.
			damage *= 1f - reduce;
		}
	}
}
