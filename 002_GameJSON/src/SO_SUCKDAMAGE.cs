/*
 * Zeroes each post-defence hit on its own enemy and, when _suckPercent is positive, heals that
 * enemy by the hit's full amount instead.
 */
using UnityEngine;

public class SO_SUCKDAMAGE : SkillOutcome
{
    private float _suckPercent;

    public SO_SUCKDAMAGE(float suckPercent)
    {
        _suckPercent = suckPercent;
    }

    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
    }

    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
        if (_enemyInstance != enemyInstance)
        {
            return;
        }
        var suckDamage = damage;
        // Both ref values are cleared so the hit deals nothing; when ifYesDoNotDisplayEffect is
        // set the method stops right after, so the hit is still zeroed but no heal follows.
        oldDamage = damage = 0;

        if (ifYesDoNotDisplayEffect) { return; }
        if (_suckPercent > 0)
        {
            _enemyInstance.Heal(suckDamage);
        }
    }

}
