/*
 * Makes an enemy lose a fixed percentage of its own max HP each time the enemy-damage phase
 * finishes, and can make it immune to other damage. The self-hit can be gated by a SkillCondition,
 * which is activated and deactivated with this attribute, and by a DamageWithFixedComboA goal; a
 * null gate counts as passed. Immunity covers every element, or only the elements in _elements
 * when the second constructor supplies them.
 */
using UnityEngine;
using System;
public class DamageSelf_EA : NewEnemyAttribute
{
    readonly int _percentPerRound;
    bool _canBeDamaged;
    GameObject bloodEffect;
    readonly int _effectType;
    readonly int[] _elements;

    SkillCondition _SCToTriggerDamage;
    DamageWithFixedComboA _damageWithFixedComboA;

    public DamageSelf_EA(int percentPerRound, bool canBeDamaged, int effectType = 1, SkillCondition SCToTriggerDamage = null, DamageWithFixedComboA damageWithFixedComboA = null)
    {
        _percentPerRound = percentPerRound;
        _canBeDamaged = canBeDamaged;
        _SCToTriggerDamage = SCToTriggerDamage;
        _damageWithFixedComboA = damageWithFixedComboA;
        _effectType = effectType;
    }

    public DamageSelf_EA(int[] elements, int percentPerRound, bool canBeDamaged, int effectType = 1, SkillCondition SCToTriggerDamage = null, DamageWithFixedComboA damageWithFixedComboA = null)
    {
        _percentPerRound = percentPerRound;
        _canBeDamaged = canBeDamaged;
        _damageWithFixedComboA = damageWithFixedComboA;
        _SCToTriggerDamage = SCToTriggerDamage;
        _effectType = effectType;
        _elements = elements;
    }

    protected override void _Activate()
    {
        if (_SCToTriggerDamage != null)
        {
            _SCToTriggerDamage.Activate(_enemyInstance);
        }
        _enemyInstance.DisplayBossIcon(IconIndex.ICON102);
        switch (_effectType)
        {
            case 1:
                this.bloodEffect = Resources.Load("BloodLost") as GameObject;
                break;
        }
        // The integer percent must be 1 or more to turn on the self-hit; 0 or below leaves it off.
        if (this._percentPerRound >= 0.001f)
        {
            SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
        }
        if (!_canBeDamaged)
        {
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        }
    }

    protected override void _DeActivate()
    {
        if (_SCToTriggerDamage != null)
        {
            _SCToTriggerDamage.DeActivate();
        }
        SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
        // Both handlers are removed without checking; removing a delegate that was never added
        // does nothing.
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
    }

    void FinishDamageEnemyFunc(ref float delayTime)
    {
        if (_SCToTriggerDamage == null || _SCToTriggerDamage.IsValid())
        {
            if (_damageWithFixedComboA == null || _damageWithFixedComboA.GoalAchieved())
            {
                // _ChangeHurtHP is attached only around this Hurt call, so its fixed amount
                // overrides defence for the self-hit alone.
                SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
                Labyrinth.DoSingleAttackPredit(_enemyInstance.Hurt(_enemyInstance.mData.mMaxHP * (this._percentPerRound / 100f), 0, null, false, this.bloodEffect, false, false, false, true, 8, true), _enemyInstance);
                SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
            }
        }
    }

    void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        // Max HP comes from the owner, while current HP comes from the event's enemy. Example: 10%
        // of 8000 is 800, raised to 801 when exactly 800 HP remain.
        damage = oldDamage = _enemyInstance.mData.mMaxHP * (this._percentPerRound / 100f);
        if (Mathf.Approximately(damage, enemyInstance.mData.mCurrentHP))
        {
            damage += 1;
        }
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (_enemyInstance == enemyInstance)
        {
            // Example: with _elements {1, 3}, hits of element 1 and 3 are zeroed and element 2
            // gets through; Array.IndexOf returns -1 for absent values.
            if (_elements == null || Array.IndexOf(_elements, element) != -1)
            {
                damage = oldDamage = 0;
            }
        }
    }
}
