/*
 * Counter-attacks an enemy whenever it damages the player. The player-damage handler schedules a
 * short delayed coroutine that fires the caster's passive skill, then strikes the same enemy back
 * with the incoming damage or the caster's attack, scaled by the multiplier. While active it also
 * stretches each enemy attack's timing to at least 0.3 seconds. Both handlers are attached on
 * activation and removed on deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MH = OBDEZA;
using TD = TableData;

public class SO_RetributeOne : SkillOutcome
{
    MH.MIntParam _e_element = new MH.MIntParam();
    int _element
    {
        get
        {
            return _e_element.Value;
        }
        set
        {
            _e_element.Value = value;
        }
    }

    MH.MFloatParam _e_multiplier = new MH.MFloatParam();

    float _multiplier
    {
        get
        {
            return _e_multiplier.Value;
        }
        set
        {
            _e_multiplier.Value = value;
        }
    }
    bool _ignoreDefence;
    bool _isBySelfAttack;

    public SO_RetributeOne(int element, float multiplier, bool ignoreDefence, bool isBySelfAttack = false)
    {
        _element = element;
        _multiplier = multiplier;
        _ignoreDefence = ignoreDefence;
        _isBySelfAttack = isBySelfAttack;
    }

    protected override void _Activate()
    {
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
    }

    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
        int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Test passes and damage with no enemy source trigger nothing. Input is blocked until the
        // coroutine runs: the round-end counter during a puzzle round, the GUI buttons otherwise.
        if (!isTesting && (enemyInstance != null))
        {
            if (Puzzle.duringPuzzleRound)
            {
                Labyrinth.blockEndWholeRoundCounter++;
            }
            else
            {
                GUILibObject.DisableGUIButton();
            }

            if (_isBySelfAttack)
            {
                // The caster's attack is negated so the sign flip in Attack cancels out: attack
                // 100 with multiplier 1.5 hits for 150.
                CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, -_caster.mData.mAttack));
            }
            else {
                CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, damage));
            }
        }
    }

    IEnumerator Attack(EnemyInstance enemyInstance, float damage)
    {
        yield return new WaitForSeconds(0.1f);
        // Lifts the block raised by the handler so the passive skill can run, then raises it again
        // around the counter-strike.
        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter--;
        }
        else
        {
            GUILibObject.EnableGUIButton();
        }

        _caster.UsePassiveSkill();

        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter++;
        }
        else
        {
            GUILibObject.DisableGUIButton();
        }

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_retribute));

        // Both calls receive damage × multiplier with its sign flipped; the defence flag goes to
        // the first call as-is and to the second inverted.
        Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, _caster, damage * _multiplier * -1, _element, _ignoreDefence, false, false, TD.AttackType.DirectDamage);
        Labyrinth.PlayerMonsterAttack(enemyInstance, _caster, damage * _multiplier * -1, !_ignoreDefence, true, false, _element, TD.AttackType.DirectDamage);
        
        CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1f));

        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1));
    }

    void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // Clamps the enemy attack time up to 0.3: 0.1 becomes 0.3, while 0.5 stays.
        if (time < 0.3f)
        {
            time = 0.3f;
        }
    }
}
