/*
 * Makes this enemy take no damage from active skills and can bank part of that blocked damage to
 * heal the enemy afterwards. _Activate shows the boss icon and subscribes three SkillInstance
 * handlers, and _DeActivate removes the same three. The damage handler zeroes each active-skill
 * hit and adds a share of it to the _absorbDamage pool. The finish-hurt handler turns the pool
 * into a heal and empties it. The end-of-round handler also empties it when haveMoved is set.
 */
using UnityEngine;

public class ActiveSkillNoDamageEA : NewEnemyAttribute
{
    private readonly OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private readonly OBDEZA.MFloatParam _e_absorbDamagePercent = new OBDEZA.MFloatParam();
    private readonly OBDEZA.MFloatParam _e_absorbDamage = new OBDEZA.MFloatParam();
    private readonly IconIndex _iconIndex;

    /// <summary>
    /// absorbDamagePercent is used as a plain multiplier on the hit, so 0.5 banks half the blocked
    /// damage and the default 0 banks nothing.
    /// </summary>
    public ActiveSkillNoDamageEA(int id, float absorbDamagePercent = 0f, IconIndex iconIndex = IconIndex.NONE)
    {
        _id = id;
        _absorbDamagePercent = absorbDamagePercent;
        _iconIndex = iconIndex;
    }

    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }
    private float _absorbDamagePercent
    {
        get { return _e_absorbDamagePercent.Value; }
        set { _e_absorbDamagePercent.Value = value; }
    }
    private float _absorbDamage
    {
        get { return _e_absorbDamage.Value; }
        set { _e_absorbDamage.Value = value; }
    }

    protected override void _Activate()
    {
        // The given icon is shown, or the default one when no icon was given.
        if (_iconIndex == IconIndex.NONE)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON203);
        }
        else
        {
            _enemyInstance.DisplayBossIcon(_iconIndex);
        }
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.finishHurtEnemyEvent += getHurtDamage2Func;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.finishHurtEnemyEvent -= getHurtDamage2Func;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        // Test passes (isTesting) are left alone, so they neither add to the pool nor get zeroed.
        if ((enemyInstance == _enemyInstance) && !isTesting && AttackType.IsActiveSkillDamage(attackType))
        {
            if (_absorbDamagePercent > 0f)
            {
                // For example, damage 200 with percent 0.25 adds 50. Several hits before the pool
                // is spent add up.
                _absorbDamage += damage * _absorbDamagePercent;
            }
            // The hit is zeroed whether or not anything was banked.
            damage = 0f;
        }
    }

    private void getHurtDamage2Func(EnemyInstance enemyInstance)
    {
        if (enemyInstance == _enemyInstance)
        {
            // The heal needs at least 1 banked and at least 1 HP left, so an enemy brought to 0 HP
            // is not healed back.
            if (_absorbDamage >= 1f && _enemyInstance.mData.mCurrentHP >= 1f)
            {
                _enemyInstance.Heal(_absorbDamage);
            }
            // The pool is emptied in every case, so nothing carries over to the next hit.
            _absorbDamage = 0f;
        }
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _absorbDamage = 0f;
        }
    }
}
