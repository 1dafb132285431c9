/*
 * Lets the player survive a hit that would take HP to zero or below, by shrinking the damage so 1
 * HP remains. It listens to the player-damage alter event and to the end of each round. The
 * optional condition, the HP-ratio check and the per-round limit on saves must all pass. The save
 * counter is reset at the end of a round in which the player moved.
 */
using UnityEngine;
using OBDEZA;

/// <summary>
/// Current time of attempt to survive will reset when clear a gem
/// </summary>
public class CanSurviveWhenHPOver_TS : PartySkill
{
    private MFloatParam _e_overPercent = new MFloatParam();
    private MIntParam _e_surviveTime = new MIntParam();
    private MIntParam _e_currentSurviveTime = new MIntParam();
    private MBoolParam _e_checkHPPercent = new MBoolParam(false);
    private SkillCondition _skillCondition;

    /// <summary>
    /// A surviveTime of 0 or less means no limit on saves, so the default of -1 is unlimited.
    /// </summary>
    public CanSurviveWhenHPOver_TS(float overPercent, bool checkHPPercent = true, SkillCondition skillCondition = null, int surviveTime = -1)
    {
        _overPercent = overPercent;
        _checkHPPercent = checkHPPercent;
        _skillCondition = skillCondition;
        _surviveTime = surviveTime;
        _currentSurviveTime = 0;
    }


    private float _overPercent
    {
        get { return _e_overPercent.Value; }
        set { _e_overPercent.Value = value; }
    }

    private int _surviveTime
    {
        get { return _e_surviveTime.Value; }
        set { _e_surviveTime.Value = value; }
    }

    private int _currentSurviveTime
    {
        get { return _e_currentSurviveTime.Value; }
        set { _e_currentSurviveTime.Value = value; }
    }

    private bool _checkHPPercent
    {
        get { return _e_checkHPPercent.Value; }
        set { _e_checkHPPercent.Value = value; }
    }
    
    protected override void _Activate()
    {
        SkillInstance.alterToPlayerDamage3Event += _functionCalledWhenPlayerTakeDamage;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // The condition is activated with the first level monster, so the party list must not be
        // empty here.
        if (_skillCondition != null)
            _skillCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
    }

    public override void DeActivate()
    {
        SkillInstance.alterToPlayerDamage3Event -= _functionCalledWhenPlayerTakeDamage;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        if (_skillCondition != null)
            _skillCondition.DeActivate();
    }

    private void _functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element,
        bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Damage flagged as a test, or as ignoring side effects, passes through untouched and uses
        // up no save.
        if (ignoreSideEffect)
            return;
        if (!isTesting)
        {
            if (_skillCondition == null || _skillCondition.IsValid())
            {
                if (_surviveTime <= 0 || _currentSurviveTime < _surviveTime)
                {
                    if (!_checkHPPercent || PlayerData.mCurrentHP / PlayerData.mMaxHP >= _overPercent)
                    {
                        // Damage is negative here, so a hit is lethal when it is at or below minus
                        // the current HP. Example: with 300 HP, damage of -450 becomes -299,
                        // leaving 1 HP, and one save is counted.
                        if (damage <= PlayerData.mCurrentHP * -1)
                        {
                            float damageBeforeAlter = damage;
                            damage = -PlayerData.mCurrentHP + 1;
                            _currentSurviveTime++;
                        }
                    }
                }
            }
        }
    }

    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _currentSurviveTime = 0;
        }
    }
}
