/*
 * Makes one enemy spend its attacks on hurting a partner enemy, and can make it immune while that
 * partner lives. The partner is the enemy whose monsterIndex equals this enemy's monsterIndex plus
 * _targetIndexOffset. When this enemy is about to attack and the partner is alive in the battle
 * zone, the attack is cancelled and the partner loses a fixed percentage of its own max HP. A
 * damage hook is added only around that Hurt call and forces the post-defence damage to exactly
 * that amount.
 */
using UnityEngine;
using System;
public class DamageOtherEnemy_EA : NewEnemyAttribute
{
    readonly int _percentPerRound;
    bool _canBeDamaged;
    GameObject bloodEffect;
    readonly int _effectType;
    readonly int[] _elements;
    readonly int _targetIndexOffset;

    public DamageOtherEnemy_EA(int targetIndexOffset, int percentPerRound, bool canBeDamaged, int effectType = 1)
    {
        _targetIndexOffset = targetIndexOffset;
        _percentPerRound = percentPerRound;
        _canBeDamaged = canBeDamaged;
        _effectType = effectType;
    }

    protected override void _Activate()
    {

        _enemyInstance.DisplayBossIcon(IconIndex.ICON102);
        switch (_effectType)
        {
            case 1:
                this.bloodEffect = Resources.Load("BloodLost") as GameObject;
                break;
        }
        // _percentPerRound is an int, so this passes for values of 1 or more; 0 or a negative
        // value turns the redirect off.
        if (this._percentPerRound >= 0.001f)
        {
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        }
        // This constructor leaves _elements null, so the immunity handler zeroes damage of any
        // element.
        if (!_canBeDamaged)
        {
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        }
    }

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance != _enemyInstance)
            return;
        // Example: monsterIndex 2 with offset -1 targets index 1. The bounds checks reject indices
        // outside the current wave's enemy list and empty slots.
        int enemyIndex = _enemyInstance.mData.monsterIndex + _targetIndexOffset;
        if (Game.runtimeData.currentWave.enemies.Count > enemyIndex && enemyIndex >= 0 && Game.runtimeData.currentWave.enemies[enemyIndex] != null)
        {
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                // Every present, living battle-zone entry with the target index is hit, and a
                // match cancels this enemy's own attack.
                if (Labyrinth.BattleZoneEnemy[i] != null && Labyrinth.BattleZoneEnemy[i].mData.monsterIndex == enemyIndex && !Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].isInstantKill && !Labyrinth.BattleZoneEnemy[i].isEscaped && !Labyrinth.BattleZoneEnemy[i].isInstantKill)
                {
                    enemyStillPerformAttack = false;
                    // The hook stays attached only while Hurt runs, so the override applies to
                    // this damage alone; left attached, it would rewrite all later enemy damage.
                    SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;
                    Labyrinth.DoSingleAttackPredit(Labyrinth.BattleZoneEnemy[i].Hurt(Labyrinth.BattleZoneEnemy[i].mData.mMaxHP * (this._percentPerRound / 100f), 0, null, false, this.bloodEffect, false, false, false, true, 8, true), Labyrinth.BattleZoneEnemy[i]);
                    SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
                }
            }
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }

    void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        // Example: 5% of a 20000 max HP gives 1000; if the target has exactly 1000 HP left, 1001
        // is dealt.
        damage = oldDamage = enemyInstance.mData.mMaxHP * (this._percentPerRound / 100f);
        if (Mathf.Approximately(damage, enemyInstance.mData.mCurrentHP))
        {
            damage += 1;
        }
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        int enemyIndex = _enemyInstance.mData.monsterIndex + _targetIndexOffset;
        if (Game.runtimeData.currentWave.enemies.Count > enemyIndex && enemyIndex >= 0 && Game.runtimeData.currentWave.enemies[enemyIndex] != null)
        {
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                // Own damage is zeroed only while the partner is still alive in the battle zone,
                // so once the partner is gone this enemy can be hurt normally.
                if (Labyrinth.BattleZoneEnemy[i] != null && Labyrinth.BattleZoneEnemy[i].mData.monsterIndex == enemyIndex && !Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].isInstantKill && !Labyrinth.BattleZoneEnemy[i].isEscaped && !Labyrinth.BattleZoneEnemy[i].isInstantKill && _enemyInstance == enemyInstance)
                {
                    if (_elements == null || Array.IndexOf(_elements, element) != -1)
                    {
                        damage = oldDamage = 0;
                    }
                }
            }
        }
    }
}
