/*
 * Applies the same damage change as the single-pair version, but the attack element and the enemy
 * element each only need to appear in a list. The settings are kept in plain fields.
 */
using UnityEngine;
using System;
using OBDEZA;

public class IncreaseElementToElementDamage_V2 : PassiveSkill2
{
    private int[] _fromElement;
    private int[] _toElement;
    private float _damagePercent;
    private bool _ignoreElement;
    private int _attackType;
    private PlayerMonsterInstance _caster;
    
    
    public IncreaseElementToElementDamage_V2(int[] fromElement, int[] toElement, float damagePercent, bool ignoreElement = false, int attackType = -1)
    {
        _fromElement = fromElement;
        _toElement = toElement;
        _damagePercent = damagePercent;
        _ignoreElement = ignoreElement;
        _attackType = attackType;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }

    void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
    {
        // Array.IndexOf returns -1 when the value is absent, and throws if an array is null. For
        // example, from {1, 2} and to {3} scale an element 2 attack on an element 3 enemy.
        if (Array.IndexOf(_fromElement, element) != -1 && Array.IndexOf(_toElement,enemyInstance.mData.mElement) != -1)
        {
            if ((_attackType == -1) || (attackType == _attackType))
            {
                if (_ignoreElement)
                {
                    // Only ever sets ignoreElement to true; it is never cleared here.
                    ignoreElement = _ignoreElement;
                }
                
                damage = damage * _damagePercent;
                
            }
        }
    }
}
