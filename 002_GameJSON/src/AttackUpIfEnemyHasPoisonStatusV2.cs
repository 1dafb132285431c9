/*
 * Multiplies the caster's type-4 attack damage by _attackUpRate when the target is poisoned.
 * Poison counts when the enemy is alive and in the linked ApplyPoisonStatusV2ToEnemyWhenAttack's
 * AppliedEnemies, or when any of its statuses shares a grouping value with _grouping.
 */
using UnityEngine;
/// <summary>
/// 被動：敵人狀態有包含中毒，增加攻擊力
/// </summary>
public class AttackUpIfEnemyHasPoisonStatusV2 : PassiveSkill2
{
    ApplyPoisonStatusV2ToEnemyWhenAttack _applyPoisonStatusV2ToEnemyWhenAttack;

    PlayerMonsterInstance _caster;

    float _attackUpRate;

    int[] _grouping;

    public AttackUpIfEnemyHasPoisonStatusV2(float attackUpRate, int[] grouping, ApplyPoisonStatusV2ToEnemyWhenAttack applyPoisonStatusV2ToEnemyWhenAttack)
    {
        _attackUpRate = attackUpRate;
        _grouping = grouping;
        _applyPoisonStatusV2ToEnemyWhenAttack = applyPoisonStatusV2ToEnemyWhenAttack;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
    }

    void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
    {
        if (isTesting)
            return;

        if (attackType != 4)
            return;

        if (_caster == attacker)
        {
            // The linked skill must be activated first, since its AppliedEnemies list is created
            // only in its Activate.
            if (!enemyInstance.isDead && _applyPoisonStatusV2ToEnemyWhenAttack.AppliedEnemies.Contains(enemyInstance))//毒骷髅拿唔到status所以用live check
            {
                damage = damage * _attackUpRate;
            }
            else
            {
                for (int i = 0; i < enemyInstance.myStatusCounter; i++)
                {
                    if (ArrayLib.HaveMutualElement(enemyInstance.myStatus[i].grouping, _grouping))
                    {
                        // The break limits the boost to one multiplication, so a rate of 1.5 gives
                        // 1.5x even with two matching statuses.
                        damage = damage * _attackUpRate;
                        break;
                    }
                }
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }
}
