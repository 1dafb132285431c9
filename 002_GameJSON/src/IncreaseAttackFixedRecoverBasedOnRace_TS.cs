/*
 * Boosts party monsters of the given races with a flat recovery bonus, held while the skill is
 * active, and a damage multiplier applied at each player attack. Activate registers the bonus with
 * each matching monster's recover manager under this skill. DeActivate removes it by the same
 * owner and unhooks the attack event.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

/// <summary>
/// Multiplity Attack
/// </summary>
public class IncreaseAttackFixedRecoverBasedOnRace_TS : PartySkill
{
    private MIntParam _e_increaseValue = new MIntParam();
    private MFloatParam _e_damageIncrease = new MFloatParam();
    private int[] _race;
    private PlayerMonsterInstance _caster;


    public IncreaseAttackFixedRecoverBasedOnRace_TS(int[] race, float damageIncrease, int increaseValue)
    {
        _increaseValue = increaseValue;
        _race = race;
        _damageIncrease = damageIncrease;
    }

    /// <summary>
    /// A single race is wrapped in a one-element array, so both constructors share the IsRace
    /// check.
    /// </summary>
    public IncreaseAttackFixedRecoverBasedOnRace_TS(int race, float damageIncrease, int increaseValue)
    {
        _increaseValue = increaseValue;
        _race = new int[] { race };
        _damageIncrease = damageIncrease;
    }

    private int _increaseValue
    {
        get { return _e_increaseValue.Value; }
        set { _e_increaseValue.Value = value; }
    }
    private float _damageIncrease
    {
        get { return _e_damageIncrease.Value; }
        set { _e_damageIncrease.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(_increaseValue, this);
            }
        }
    }

    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                // Removal uses this skill as the key, matching the owner passed to Add in
                // _Activate.
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
            }
        }
    }

    private void PerformPlayerAttackFunc()
    {
        bool executed = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Only monsters whose aim power is above 0.1 are scaled; for example, 800 with
            // _damageIncrease 1.5 becomes 1200.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damageIncrease;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    executed = true;
                }
            }
        }
    }
}
