/*
 * Rewrites damage this enemy is about to deal to the player. It either sets the damage from a
 * fraction of the player's max HP or scales the enemy's own damage by that fraction. The fraction
 * is fixed, or it is picked from an HP-band table on each hit. With a skill condition,
 * startProcessPlayerRoundFunc stores the condition's result in _isUseEA at each player round
 * start, EndWholeRoundFunc resets it to true, and the damage is left unchanged while it is false.
 * Save writes one zero slot, and Load ignores the array.
 */
using UnityEngine;

public class HPPercentAttackEA : NewEnemyAttribute
{
	public HPPercentAttackEA(float percent, int ignoreReduceDamage = 2, bool ignoreSideEffect = false, SkillCondition skillConditionToUseEA = null, bool useEnemyDamagePercentage = false, bool useIgnoreReduceDamage = false)
	{
		_useIgnoreReduceDamage = useIgnoreReduceDamage;
		_useEnemyDamagePercentage = useEnemyDamagePercentage;
		_percent = percent;
		_ignoreReduceDamage = ignoreReduceDamage;
		_ignoreSideEffect = ignoreSideEffect;
		_skillConditionToUseEA = skillConditionToUseEA;
	}

	public HPPercentAttackEA(float[] percents, float[] lowerThanHPPercent, int ignoreReduceDamage = 2, bool ignoreSideEffect = false, SkillCondition skillConditionToUseEA = null, bool useEnemyDamagePercentage = false, bool useIgnoreReduceDamage = false)
	{
		_useIgnoreReduceDamage = useIgnoreReduceDamage;
		_useEnemyDamagePercentage = useEnemyDamagePercentage;
		_percents = percents;
		_lowerThanHPPercent = lowerThanHPPercent;
		_ignoreReduceDamage = ignoreReduceDamage;
		_ignoreSideEffect = ignoreSideEffect;
		_skillConditionToUseEA = skillConditionToUseEA;
	}

	protected override void _Activate()
	{
		// The band-table constructor leaves _percent at 0 here, so the last branch's icon is
		// shown. A value of 0.8 falls to the >0.75 branch.
		if (_percent >= 1f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON193);
		}
		else if (_percent > 0.85f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON124);
		}
		else if (_percent > 0.75f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON123);
		}
		else if (_percent > 0.65f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON042);
		}
		else if (_percent > 0.45f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON044);
		}
		else if (_percent > 0.35f)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON043);
		}
		else
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON122);
		}
		SkillInstance.alterToPlayerDamage0Event += new VoidDelegateRefFloatMB0(AlterToPlayerDamage0Func);
		if (_skillConditionToUseEA != null)
		{
			_skillConditionToUseEA.Activate(_enemyInstance);
			SkillInstance.startProcessPlayerRoundEvent += new VoidDelegate(startProcessPlayerRoundFunc);
			SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
		}
		activiated = true;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamage0Event -= new VoidDelegateRefFloatMB0(AlterToPlayerDamage0Func);
		if (_skillConditionToUseEA != null)
		{
			_skillConditionToUseEA.DeActivate();
			SkillInstance.startProcessPlayerRoundEvent -= new VoidDelegate(startProcessPlayerRoundFunc);
			SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);
		}
		Labyrinth.CalculateDisplayKiller();
	}

	public override void ForceDeActivate()
	{
		_DeActivate();
	}

	private void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		if (_enemyInstance == enemyInstance)
		{
			// These ref flags are set even when the condition check below returns early and leaves
			// the damage value unchanged.
			if (!_useEnemyDamagePercentage || _useIgnoreReduceDamage)
			{
				ignoreIncreaseDamage = true;
				ignoreReduceDamage = _ignoreReduceDamage;
			}
			if (_ignoreSideEffect)
			{
				ignoreSideEffect = true;
			}
			if (_skillConditionToUseEA != null && !_isUseEA)
			{
				return;
			}
			if (_lowerThanHPPercent != null)
			{
				// _percent is overwritten with the current HP fraction and then mapped. Near-full
				// HP takes the last entry of _percents; otherwise band i covers [lower[i],
				// lower[i+1]). With lower {0, 0.5, 1} and percents {0.8, 0.5, 0.3}, 40% HP gives
				// 0.8 and full HP gives 0.3. If no band matches, the raw HP fraction stays in
				// _percent.
				_percent = _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
				for (int i = 0; i < _lowerThanHPPercent.Length - 1; i++)
				{
					if (_percent > 0.9999f)
					{
						_percent = _percents[_lowerThanHPPercent.Length - 1];
						break;
					}
					if (_percent >= _lowerThanHPPercent[i] && _percent < _lowerThanHPPercent[i + 1])
					{
						_percent = _percents[i];
						break;
					}
				}
			}
			if (_useEnemyDamagePercentage)
			{
				damage *= _percent;
			}
			else
			{
				// With a player max HP of 2000, 0.5 gives -1000; at 1.0 one more point is taken,
				// giving -2001.
				damage = -PlayerData.mMaxHP * _percent;
				if (_percent >= 1f)
				{
					damage -= 1f;
				}
			}
		}
	}

	private void startProcessPlayerRoundFunc()
	{
		if (_skillConditionToUseEA != null)
		{
			// The condition is checked once per player round, and the result gates every hit until
			// the whole round ends.
			_isUseEA = _skillConditionToUseEA.IsValid();
			Labyrinth.CalculateDisplayKiller(_enemyInstance);
		}
	}

	/// <summary>
	/// Re-enables the rewrite for the next round until the condition is checked again.
	/// </summary>
	private void EndWholeRoundFunc()
	{
		_isUseEA = true;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// One placeholder slot keeps the save layout's size; neither _percent nor _isUseEA is
		// stored.
		saveArray[saveArrayCounter++] = 0;
	}

	public override void Load(int[] saveArray)
	{
		if (!activated)
		{
			_Activate();
		}
	}

	private float _percent;

	private int _ignoreReduceDamage;

	private bool _ignoreSideEffect;

	private float[] _lowerThanHPPercent;

	private float[] _percents;

	private readonly SkillCondition _skillConditionToUseEA;

	private bool _useEnemyDamagePercentage;

	private bool _useIgnoreReduceDamage;

	private bool activiated;

	/// <summary>
	/// Starts true so that hits before the first condition check are rewritten.
	/// </summary>
	private bool _isUseEA = true;
}
