/*
 * A shield that zeroes attack types 4 and 2 on this enemy unless at least _num player monsters
 * have mAimPower above 0.1 this round. The count is taken lazily on the first qualifying hit and
 * stored in _isBreakShield. StartProcessPlayerRoundFunc resets both flags at the start of each
 * player round.
 */
using System;
using System.Linq;
using UnityEngine;

public class NeedNumMonsterAttackEA : NewEnemyAttribute
{
    protected readonly OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    protected readonly OBDEZA.MIntParam _e_num = new OBDEZA.MIntParam();
    protected IconIndex[] _iconIndex;
    protected bool _isCheckedNumMonsterAttack;
    protected bool _isBreakShield;

    /// <summary>
    /// num defaults to 6. When iconIndex is null, the default boss icon is shown.
    /// </summary>
    public NeedNumMonsterAttackEA(int id, int num = 6, IconIndex[] iconIndex = null)
    {
        _id = id;
        _num = num;
        _iconIndex = iconIndex;
    }
    protected int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }
    protected int _num
    {
        get { return _e_num.Value; }
        set { _e_num.Value = value; }
    }
    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            if (_iconIndex != null)
            {
                _enemyInstance.DisplayBossIcon(_iconIndex);
            }
            else
            {
                _enemyInstance.DisplayBossIcon(IconIndex.ICON020);
            }
        }
        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        // Done once, at activation. For example, a team of 4 with num 6 sets _num to 4, so the
        // shield breaks when all four attack.
        if (Labyrinth.LevelPlayerMonster.Count < _num)
        {
            _num = Labyrinth.LevelPlayerMonster.Count;
        }
    }
    protected override void _DeActivate()
    {
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        _iconIndex = null;
    }

    protected void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
        if (_enemyInstance == enemyInstance)
        {
            if (AttackType.IsAttackType(4, attackType) ||
                AttackType.IsAttackType(2, attackType))
            {
                if (!_isCheckedNumMonsterAttack)
                {
                    CheckNumMonsterAttack();
                }
                // Once broken, every qualifying hit lands this round, even from monsters with no
                // aim power.
                if (_isBreakShield == false)
                {
                    damage = 0f;
                }
            }
        }
    }

    protected void StartProcessPlayerRoundFunc()
    {
        _isBreakShield = false;
        _isCheckedNumMonsterAttack = false;
    }

    protected void CheckNumMonsterAttack()
    {
        var monsterAttackCount = 0;
        // Reset here too, so each count stands on its own.
        _isBreakShield = false;
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                monsterAttackCount++;
            }
        }
        // For example, with _num 3, three monsters above 0.1 break the shield and two do not.
        if (monsterAttackCount >= _num)
        {
            _isBreakShield = true;
        }

        _isCheckedNumMonsterAttack = true;
    }
}
