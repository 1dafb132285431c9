/*
 * Scales damage dealt to enemies when the attack's element and the enemy's element match a
 * configured pair. Activate hooks the damage-altering event. AlterToEnemyDamageFunc then changes
 * the damage through its ref argument and can force the element to be ignored.
 */
using UnityEngine;
using OBDEZA;

public class IncreaseElementToElementDamage : PassiveSkill2
{
    MIntParam _e_fromElement = new MIntParam(0);
    MIntParam _e_toElement = new MIntParam(0);
    MFloatParam _e_damagePercent = new MFloatParam(0);
    /// <summary>
    /// The boolean is stored as 1 or 0 in an int parameter.
    /// </summary>
    MIntParam _e_ignoreElement = new MIntParam(0);
    /// <summary>
    /// -1 means every attack type qualifies.
    /// </summary>
    MIntParam _e_attackType = new MIntParam(0);
    PlayerMonsterInstance _caster;

    public IncreaseElementToElementDamage(int fromElement, int toElement, float damagePercent, bool ignoreElement = false, int attackType = -1)
    {
        _fromElement = fromElement;
        _toElement = toElement;
        _damagePercent = damagePercent;
        _ignoreElement = ignoreElement;
        _attackType = attackType;
    }
    
    int _fromElement
    { get { return _e_fromElement.Value; } set { _e_fromElement.Value = value; } }
    
    int _toElement
    { get { return _e_toElement.Value; } set { _e_toElement.Value = value; } }
    
    float _damagePercent
    { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }
    
    bool _ignoreElement
    { get { return _e_ignoreElement.Value != 0; } set { _e_ignoreElement.Value = value ? 1 : 0; } }
    
    int _attackType
    { get { return _e_attackType.Value; } set { _e_attackType.Value = value; } }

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
        if (element == _fromElement && enemyInstance.mData.mElement == _toElement)
        {
            // With _attackType at -1 any attack type matches; otherwise the event's type must be
            // equal to it.
            if ((_attackType == -1) || (attackType == _attackType))
            {
                // Can only turn ignoreElement on; a false setting leaves the caller's value as it
                // was.
                if (_ignoreElement)
                {
                    ignoreElement = _ignoreElement;
                }
                
                // Multiplies the value each handler receives, so several such handlers stack: 100
                // damage with 1.5 becomes 150, and a second 1.5 makes it 225.
                damage = damage * _damagePercent;
                
            }
        }
    }
}
