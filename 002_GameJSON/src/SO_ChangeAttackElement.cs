/*
 * While active, rewrites the element of attacks on enemies made by a set of the caster's monsters
 * to a fixed element. The set is captured once on activation. Nothing is attached when a condition
 * is present and fails.
 */
using UnityEngine;
using System;

public class SO_ChangeAttackElement : SkillOutcome
{
    PlayerMonsterInstance[] avaibleMonsterInstance;

    PlayerMonsterGetType _type;
    int[] _args;
    int _toElement;
    
    public SO_ChangeAttackElement(int toElement, PlayerMonsterGetType type, int[] args)
    {
        _type = type;
        _args = args;
        _toElement = toElement;
    }

    protected override void _Activate()
    {
        if (_condition != null && !_condition.IsValid())
        {
            return;
        }
        avaibleMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, _caster);

        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
		
	}

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }



    void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance
        , ref bool ignoreElement, bool isTesting, int attackType = -1)
    {
        // Applies only to attackers captured on activation, and never when AttackType.IsAttackType
        // matches attackType against the constant.
        if (attacker != null && Array.IndexOf(avaibleMonsterInstance, attacker) != -1 && !AttackType.IsAttackType(-2147483646, attackType))
        {
            element = _toElement;
        }
    }
}
