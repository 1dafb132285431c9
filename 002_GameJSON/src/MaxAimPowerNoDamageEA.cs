/*
 * Makes this enemy take no damage from attack types 4 and 2 when the attacker is one of the player
 * monsters with the highest mAimPower this round. The list of blocked attackers is built lazily on
 * the first qualifying hit of a round and reused for later hits. StartProcessPlayerRoundFunc
 * clears the list and the checked flag, so each player round rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MaxAimPowerNoDamageEA : NewEnemyAttribute
{
    protected readonly OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    protected bool _isCheckedAimPower;

    public MaxAimPowerNoDamageEA(int id)
    {
        _id = id;
    }
    protected int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }
    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON203);
        }

        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
    }
    protected override void _DeActivate()
    {
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        _monsterNoDamage.Clear();
        _monsterNoDamage = null;
    }

    /// <summary>
    /// The display flag parameter is not used here.
    /// </summary>
    protected void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
        if (_enemyInstance == enemyInstance)
        {
            if (AttackType.IsAttackType(4, attackType) ||
                AttackType.IsAttackType(2, attackType))
            {
                // Only the first qualifying hit of a round runs the scan.
                if (!_isCheckedAimPower)
                {
                    CheckAimPower();
                }

                // Attackers not in the list deal full damage.
                if (_monsterNoDamage.Contains(attacker))
                {
                    damage = 0f;
                }
            }
        }
    }

    protected void StartProcessPlayerRoundFunc()
    {
        _isCheckedAimPower = false;
        _monsterNoDamage.Clear();
    }

    List<PlayerMonsterInstance> _monsterNoDamage = new List<PlayerMonsterInstance>();
    protected void CheckAimPower()
    {
        // Only powers above 0.1 are considered, and every monster tied at the maximum is added.
        // With powers 3, 5 and 5, both 5s are blocked. If no monster is above 0.1, the list stays
        // empty and nothing is blocked.
        var maxPow = 0f;
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            var tempAccumulateEnemyDamage = Labyrinth.LevelPlayerMonster[i].mData.mAimPower;
            if (tempAccumulateEnemyDamage > 0.1f)
            {
                if (tempAccumulateEnemyDamage > maxPow)
                {
                    maxPow = tempAccumulateEnemyDamage;
                    // A new maximum drops the lower candidates gathered so far.
                    _monsterNoDamage.Clear();
                    _monsterNoDamage.Add(Labyrinth.LevelPlayerMonster[i]);
                }
                else if (tempAccumulateEnemyDamage == maxPow)
                {
                    _monsterNoDamage.Add(Labyrinth.LevelPlayerMonster[i]);
                }
            }
        }
        _isCheckedAimPower = true;
    }
}
