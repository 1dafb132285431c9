/*
 * Damages one enemy for the player monster's attack times a percent, using the hit effect for the
 * monster's element, then runs an optional outcome and saves the game. No element or target is
 * chosen here: -1 and null are passed on. Save and Load only pass through to the outcome, so
 * without one this skill adds nothing to the save array.
 */
using UnityEngine;
using OBDEZA;
public class SingleEnemyDamageSkill : ActiveSkill
{
    MFloatParam _e_damagePercent = new MFloatParam();
    float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }
        set
        {
            _e_damagePercent.Value = value;
        }
    }


    /// <summary>
    /// Stored as 1 or 0; the default 0 reads as false.
    /// </summary>
    MIntParam _e_considerDefence = new MIntParam(0);
    bool _considerDefence
    {
        get
        {
            return _e_considerDefence.Value == 1;
        }
        set
        {
            _e_considerDefence.Value = value ? 1 : 0;
        }
    }

    MIntParam _e_considerElement = new MIntParam(0);
    bool _considerElement
    {
        get
        {
            return _e_considerElement.Value == 1;
        }
        set
        {
            _e_considerElement.Value = value ? 1 : 0;
        }
    }

    SkillOutcome _skillOutcome;
    public SingleEnemyDamageSkill(float damagePercent, bool considerDefence = true, bool considerElement = true, SkillOutcome skillOutcome = null)
    {
        isAttackSkill = true;
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _considerElement = considerElement;
        _skillOutcome = skillOutcome;
    }
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // Example: attack 800 with percent 2.0 deals 1600 before defence; the inverse of
        // _considerElement is passed as the ignore-element flag.
        SkillInstance.lab.DamageSingleEnemy(playerMonster.mData.mAttack * _damagePercent, playerMonster, SkillInstance.lab.GetEffect2(playerMonster.mData.mElement), _considerDefence, !_considerElement, -1, null);
        if (_skillOutcome != null)
        {
            _skillOutcome.Activate(null, playerMonster);
        }
        RestoreGameplay.SaveGame();
    }
    /// <summary>
    /// Writes only the outcome's data; Load must read the same entries back.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        if (_skillOutcome != null)
        {
            _skillOutcome.Save(saveArray, ref saveArrayCounter);
        }
    }
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        if (_skillOutcome != null)
        {
            _skillOutcome.Load(saveArray, ref saveArrayCounter);
        }
    }

}
