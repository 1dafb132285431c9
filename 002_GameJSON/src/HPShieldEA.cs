/*
 * Makes this enemy immune to damage unless a break-shield condition holds. While active, it
 * rechecks the condition each time a skill is used or the finger is lifted. It zeroes any damage
 * aimed at this enemy while the shield stands. The break state is cleared at the end of every
 * whole round, so the condition has to be met again each round. Nothing is hooked when the
 * condition is null.
 */
using UnityEngine;
using OBDEZA;


//               !!!!!!!!!!! CONTROL SHIELD !!!!!!!!!! 

public class HPShieldEA : NewEnemyAttribute
{
    #region private
    private readonly int _id;
    private readonly SkillCondition _breakShieldCondition;
    private bool _isBreakShield = false;
    #endregion

    #region Override Virtual
    public HPShieldEA(int id, SkillCondition breakShieldCondition)
    {
        _id                  = id;
        _breakShieldCondition  = breakShieldCondition;
    }
    protected override void _Activate()
    {
        if (_breakShieldCondition != null) { _enemyInstance.DisplayBossIcon(IconIndex.ICON144); _breakShieldCondition.Activate(_enemyInstance); 

            SkillInstance.useSkillEvent += UseSkillFunc;
            SkillInstance.fingerUpEvent += FingerUpFunc;
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
    }

    protected override void _DeActivate()
    {
        if (_breakShieldCondition != null) { _breakShieldCondition.DeActivate();

            SkillInstance.useSkillEvent -= UseSkillFunc;
            SkillInstance.fingerUpEvent -= FingerUpFunc;
            SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        }
    }
    #endregion
    
    #region private
    private void UseSkillFunc(ActiveSkill activeSkill)
    {
        // This check and the finger-up check both overwrite the flag, so the latest check wins: a
        // later failed check closes a shield that an earlier one opened in the same round.
        _isBreakShield = _breakShieldCondition.IsValid();
    }
    private void StartMoveGemFunc()
    {

    }

    private void FingerUpFunc()
    {
        _isBreakShield = _breakShieldCondition.IsValid();
    }

    private void EndWholeRoundFunc()
    {
        _isBreakShield = false;
    }

    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element,
                                                    EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
        // Damage to other enemies passes unchanged; only this attribute's own enemy is shielded.
        if (_enemyInstance == enemyInstance && !_isBreakShield)
        { damage = 0; }
    }
    #endregion
}
