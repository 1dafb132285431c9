/*
 * Gives this enemy extra attacks after its normal one, 0.2 s apart, unless the multiple-attack
 * type is blocked. The count is either fixed at construction or read from a FloatInterface at each
 * attack.
 */
using UnityEngine;
using System.Collections;

public class MultiAttackEA : NewEnemyAttribute
{
    int _hitNum = 0;
    FloatInterface _overrideHitNum;

    public MultiAttackEA(int hitNum)
    {
        enemyAttributeType = EnemyAttributeType.multipleAttack;
        // Stores extra attacks, not total attacks: hitNum 3 gives the normal attack plus 2 extra.
        _hitNum = hitNum - 1;
    }

    /// <summary>
    /// With this constructor, the value read at each attack is cut to an int and used as the extra
    /// count itself, with no subtraction.
    /// </summary>
    public MultiAttackEA(FloatInterface overrideHitNum)
    {
        enemyAttributeType = EnemyAttributeType.multipleAttack;
        _overrideHitNum = overrideHitNum;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON024);
        if (_overrideHitNum != null)
            _overrideHitNum.Activate(null);
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
    }

    protected override void _DeActivate()
    {
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
    }

    void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {        
        if (enemyInstance == _enemyInstance)
        {
            if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
                return;
            if (_overrideHitNum != null)
                _hitNum = (int)_overrideHitNum.Value;
            // The window grows by 0.2 s per extra hit; for example, 2 hits add 0.4 s.
            additionalSeparateTime += 0.2f * _hitNum;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
        }
    }

    IEnumerator StartAdditionalEnemyAttack()
    {
        // _hitNum is never reset here, so a fixed count applies to every attack.
        for (int i = 0; i < _hitNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
    }
}
