/*
 * Makes an enemy's damage to the player a fixed share of the player's maximum HP, using one
 * percentage for the first hit and a second one for every later hit. Activation picks a boss icon
 * from the first percentage and hooks the damage event, and a successful retry resets to the
 * first-hit percentage. An optional skill condition is re-checked at the start of each player
 * round and can switch the override off until the whole round ends.
 */
using UnityEngine;

public class HPPercentAttackEAV2 : NewEnemyAttribute
{
    private float _percent;
    private float _percent2;
    private int _ignoreReduceDamage;
    private bool _ignoreSideEffect;

    /// <summary>
    /// False until a non-test damage pass has used _percent; after that, _percent2 applies.
    /// </summary>
    private bool _isNotFirst;

    private readonly SkillCondition _skillConditionToUseEA;

    /// <summary>
    /// Only consulted when a condition exists; it is reset to true at the end of each whole round.
    /// </summary>
    private bool _isUseEA = true;

    public HPPercentAttackEAV2(float percent, float percent2, int ignoreReduceDamage = 2, bool ignoreSideEffect = false, SkillCondition skillConditionToUseEA = null)
    {
        _percent = percent;
        _percent2 = percent2;
        _ignoreReduceDamage = ignoreReduceDamage;
        _ignoreSideEffect = ignoreSideEffect;

        _skillConditionToUseEA = skillConditionToUseEA;
    }

    protected override void _Activate()
    {
        // Thresholds are checked from high to low with strict comparisons, so 0.8 shows ICON123,
        // and exactly 0.85 also falls through to ICON123.
        if (_percent >= 1)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON193);
        }
        else if (_percent > 0.85f)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON124);
        }
        else if(_percent > 0.75f)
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

        SkillInstance.retrySuccessEvent += Retry;
        SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
        if (_skillConditionToUseEA != null)
        {
            _skillConditionToUseEA.Activate(_enemyInstance);
            SkillInstance.startProcessPlayerRoundEvent += startProcessPlayerRoundFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;
        SkillInstance.retrySuccessEvent -= Retry;
        if (_skillConditionToUseEA != null)
        {
            _skillConditionToUseEA.DeActivate();
            SkillInstance.startProcessPlayerRoundEvent -= startProcessPlayerRoundFunc;
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        }
    }

    public override void ForceDeActivate()
    {
        _DeActivate();
    }

    private void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element,
        bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
    {
        if (enemyInstance == _enemyInstance)
        {
            // The ignore flags are set for this enemy even when the condition then blocks the
            // damage override.
            ignoreIncreaseDamage = true;
            ignoreReduceDamage = _ignoreReduceDamage;
            if (_ignoreSideEffect)
            {
                ignoreSideEffect = true;
            }

            if (_skillConditionToUseEA != null && !_isUseEA)
                return;

            // Damage is written as the negated product. Example: a max HP of 5000 with a 0.3
            // percentage writes -1500; a percentage of 1 or more writes -5001, one beyond the full
            // amount.
            damage = -PlayerData.mMaxHP * (_isNotFirst ? _percent2 : _percent);
            if ((_isNotFirst && _percent2 >= 1) || (!_isNotFirst && _percent >= 1))
            {
                damage -= 1;
            }

            // Test passes do not advance to the second percentage.
            if (!isTesting)
            {
                _isNotFirst = true;
            }
        }
    }

    private void startProcessPlayerRoundFunc()
    {
        if (_skillConditionToUseEA != null)
        {
            _isUseEA = _skillConditionToUseEA.IsValid();
            Labyrinth.CalculateDisplayKiller(_enemyInstance);
        }
    }

    private void EndWholeRoundFunc()
    {
        _isUseEA = true;
    }

    private void Retry()
    {
        _isNotFirst = false;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes a length of 1 followed by the first-hit flag; Load reads that flag from index 0
        // of the payload.
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = _isNotFirst ? 1 : 0;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null) return;

        _isNotFirst = saveArray[0] != 0;
    }
}
