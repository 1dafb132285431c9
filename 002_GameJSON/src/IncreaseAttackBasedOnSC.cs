/*
 * Changes the damage this enemy deals to the player while the attribute is active. Activation
 * shows a boss icon, activates the float source and subscribes one handler to the first-pass
 * damage event. In multiplier mode the handler scales the damage by the float value. In HP-percent
 * mode it replaces the damage with a negative share of the player's max HP.
 */
using UnityEngine;

public class IncreaseAttackBasedOnSC : NewEnemyAttribute
{
    private FloatInterface _floatInterface;
    private readonly bool _isHPPercentAttack;
    private readonly bool _ignoreReduceDamage;
    private readonly bool _ignoreSideEffect;

    public IncreaseAttackBasedOnSC(FloatInterface floatInterface, bool isHPPercentAttack = false,
        bool ignoreReduceDamage = false, bool ignoreSideEffect = false,
        SkillCondition[] skillConditions = null, SkillOutcome[] skillOutcomes = null)
    {
        _floatInterface = floatInterface;
        _isHPPercentAttack = isHPPercentAttack;
        _ignoreReduceDamage = ignoreReduceDamage;
        _ignoreSideEffect = ignoreSideEffect;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON027);
        _floatInterface.Activate(null);
        // Only one damage hook is subscribed, chosen by mode; deactivate removes both so either
        // mode is cleaned up. Both go in the first pass, whose flags the later passes read.
        if (_isHPPercentAttack)
            SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
        else
            SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamageFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamageFunc;
        SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;
        _floatInterface.DeActivate();
    }

    /// <summary>
    /// Semi activation runs the full activation, so the icon and float source are activated again
    /// too.
    /// </summary>
    public override void _SemiActivate()
    {
        _Activate();
    }

    public override void _SemiDeActivate()
    {
        _DeActivate();
    }

    private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
        ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage,
        ref bool ignoreSideEffect, bool isTesting)
    {
        // The damage event is static and shared by every enemy, so each handler only touches hits
        // coming from its own enemy.
        if (enemyInstance == _enemyInstance)
        {
            // With damage 100 and a value of 1.5 the hit becomes 150.
            damage *= _floatInterface.Value;

            if (_ignoreReduceDamage)
                ignoreReduceDamage = 2;

            // Unlike the int above, this flag is overwritten either way, so a false option clears
            // a true value set earlier.
            ignoreSideEffect = _ignoreSideEffect;
        }
    }

    private void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
        ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage,
        ref bool ignoreSideEffect, bool isTesting)
    {
        if (enemyInstance == _enemyInstance)
        {
            // With max HP 200 and a value of 0.5 this gives -100; a value of 1 gives -200, then
            // -201 after the next step.
            damage = -PlayerData.mMaxHP * _floatInterface.Value;
            if (_floatInterface.Value >= 1)
                damage = damage - 1;

            // Only the HP-percent mode raises this flag; the multiplier mode leaves it as
            // received.
            ignoreIncreaseDamage = true;

            if (_ignoreReduceDamage)
                ignoreReduceDamage = 2;

            ignoreSideEffect = _ignoreSideEffect;
        }
    }
}
