/*
 * Turns a configured extra-attack skill into a timed status. On activation it passes every stored
 * setting, with the activating monster as caster, to a new AddExtraFullAttackByTotalAttackStatus
 * with the same grouping 126, and that status does the attacking.
 */
using UnityEngine;
using OBDEZA;

public class AddExtraFullAttackByTotalAttackAS : PlayerStatusActiveSkill
{
    IconIndex _iconIndex;
    bool _considerDefence;
    bool _ignoreElement;
    readonly int _element;
    /// <summary>
    /// Damage percent and effect type are held in MFloatParam and MIntParam objects and are read or
    /// written only through the private properties below.
    /// </summary>
    MFloatParam _e_damagePercent = new MFloatParam ();
    MIntParam _e_effectType = new MIntParam (0);
    //damage type 4
    public AddExtraFullAttackByTotalAttackAS (IconIndex iconIndex, int numOfTurn, int id, float damagePercent, int element, bool considerDefence = true, bool ignoreElement = true, int effectType = 0)
    {
        _grouping = new int[]{126}; 
        _id = id;
        _numOfTurn = numOfTurn;
        _iconIndex = iconIndex;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;
        _damagePercent = damagePercent;
        _element = element;
        _effectType = effectType;
    }

    float _damagePercent { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }
    int _effectType { get { return _e_effectType.Value; } set { _e_effectType.Value = value; } }

    public override void Activate (PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus (new AddExtraFullAttackByTotalAttackStatus (playerMonster, _iconIndex, _numOfTurn, _id, _damagePercent, _element, _considerDefence, _ignoreElement, _effectType), true);
    }
}
