/*
 * Enemy attribute that, while active, shows a boss icon and hooks the skill damage-after-defence
 * event so hits on its own enemy from one element deal no damage. Deactivation unhooks the
 * handler, so activation and deactivation must be paired.
 */
using UnityEngine;

public class RestraintAttackNotWork : NewEnemyAttribute
{
    bool _isBetter;
    public RestraintAttackNotWork(bool isBetter = true)
    {
        _isBetter = isBetter;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon( IconIndex.ICON087 );
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
    }

    void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1 )
    {
        // With no enemy attached, the handler unsubscribes itself and does nothing.
        if ( _enemyInstance == null )
        {
            DeActivate();
            return;
        }

        if ( enemyInstance == _enemyInstance )
        {
            // The element defaults to the worse one and becomes the better one when _isBetter is
            // set, which is the constructor default.
            int worseElement = Element.GetWorseElement( _enemyInstance.GetElement() );
            if ( _isBetter )
            {
                worseElement = Element.GetBetterElement( _enemyInstance.GetElement() );
            }

            if ( worseElement == element )
            {
                // Hits of 1 or less in both values pass through unchanged.
                if ( damage > 1f || oldDamage > 1f )
                {
                    oldDamage = damage = 0;
                }
            }
        }
    }
}
