/*
 * While active, caps the post-defence damage to every other enemy at 1 and leaves the owner itself
 * unshielded. An enemy that carries ShieldOtherEnemyEA itself, directly or inside a
 * MultiEnemyAttributeEA's list, gets no cap, so shielding enemies do not protect each other.
 */
using UnityEngine;

public class ShieldOtherEnemyEA : NewEnemyAttribute
{
    OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private int _id { get { return this._e_id.Value; } set { this._e_id.Value = value; } }

    public ShieldOtherEnemyEA(int id)
    {
        _id = id;
    }
    protected override void _Activate()
    {
        // The handler is attached only when an enemy instance is present at activation.
        if (this._enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON028);
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
    }

    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        if (this._enemyInstance != null && enemyInstance != null && _enemyInstance != enemyInstance)
        {
            EnemyAttribute attr = enemyInstance.mData.enemyAttribute;
            bool shouldShield = true;
            if (attr != null)
            {
                // Only one level of MultiEnemyAttributeEA is searched; any other attribute type
                // counts as not shielding.
                if (attr is MultiEnemyAttributeEA)
                {
                    EnemyAttribute[] eas = ((MultiEnemyAttributeEA)attr)._enemyAttributes;
                    if (eas != null)
                    {
                        for (int i = 0; i < eas.Length; i++)
                        {
                            if (eas[i] != null && eas[i] is ShieldOtherEnemyEA)
                            {
                                shouldShield = false;
                                break;
                            }
                        }
                    }
                }
                else if (attr is ShieldOtherEnemyEA)
                {
                    shouldShield = false;
                }
            }
            // Example: 3500 becomes 1, while 0.5 is left as it is, because the cap only lowers
            // damage above 1.
            if (shouldShield && damage > 1)
            {
                damage = 1;
            }
        }
    }
}
