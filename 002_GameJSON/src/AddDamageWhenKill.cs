/*
 * Raises the damage multiplier of every level player monster by a base percent plus a fixed step
 * for each counted enemy death, up to a cap. _Activate subscribes EnemyDie to the shared die event
 * and applies the starting multiplier. EnemyDie counts only enemies whose element is in the
 * configured list. SetDamage recomputes the total from the count each time, so the count is the
 * only state that must persist, and _Save/_Load carry just that.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

public class AddDamageWhenKill : PartySkill
{
    protectedIntArray _dieEnemyElement;
    MFloatParam _e_damagePercent = new MFloatParam();
    MFloatParam _e_damagePercentPerEnemyDie = new MFloatParam();
    MFloatParam _e_maxDamagePercent = new MFloatParam();
    MFloatParam _e_totalDamagePercent = new MFloatParam();
    MIntParam _e_numEnemyDie = new MIntParam();

    public AddDamageWhenKill(float damagePercent, float damagePercentPerEnemyDie, float maxDamagePercent, int[] dieEnemyElement)
    {
        _damagePercent = damagePercent;
        _damagePercentPerEnemyDie = damagePercentPerEnemyDie;
        _maxDamagePercent = maxDamagePercent;
        _dieEnemyElement = dieEnemyElement;
    }
    float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }
    float _damagePercentPerEnemyDie
    {
        get { return _e_damagePercentPerEnemyDie.Value; }
        set { _e_damagePercentPerEnemyDie.Value = value; }
    }
    float _maxDamagePercent
    {
        get { return _e_maxDamagePercent.Value; }
        set { _e_maxDamagePercent.Value = value; }
    }
    float totalDamagePercent
    {
        get { return _e_totalDamagePercent.Value; }
        set { _e_totalDamagePercent.Value = value; }
    }
    int numEnemyDie
    {
        get { return _e_numEnemyDie.Value; }
        set { _e_numEnemyDie.Value = value; }
    }
    protected override void _Activate()
    {
        SkillInstance.dieEvent += EnemyDie;
        SetDamage();
    }
    void EnemyDie(EnemyInstance ei)
    {
        // Exact equality with the cap: once SetDamage has clamped the total, later deaths are
        // ignored and the count stops growing.
        if (totalDamagePercent == _maxDamagePercent)
            return;
        bool check = false;
        for (int i = 0; i < _dieEnemyElement.Length; i++)
        {
            if (ei.mData.mElement == _dieEnemyElement[i])
            {
                check = true;
                break;
            }
        }
        if (check)
        {
            numEnemyDie++;
            SetDamage();
        }
    }
    void SetDamage()
    {
        // Example: base 1.0, step 0.1, cap 1.5; after 3 counted deaths the total is 1.3, and after
        // 6 it would be 1.6, clamped to 1.5.
        totalDamagePercent = _damagePercent + _damagePercentPerEnemyDie * numEnemyDie;
        if (totalDamagePercent > _maxDamagePercent)
            totalDamagePercent = _maxDamagePercent;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Removing this skill's earlier factor first stops the multipliers from stacking on
            // each recompute.
            Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Remove(this);
            Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Multiply(totalDamagePercent, this);
        }
    }
    protected override int[] _Save()
    {
        return new int[] { numEnemyDie };
    }
    protected override void _Load(int[] saveArray)
    {
        // A missing or empty save leaves the count and multiplier as they are.
        if (saveArray == null || saveArray.Length == 0)
            return;
        numEnemyDie = saveArray[0];
        SetDamage();
    }
}
