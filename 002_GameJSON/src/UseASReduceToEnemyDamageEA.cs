/*
 * Scales damage to one enemy by how many active skills were used this round, counting a combined
 * skill as two. The count resets at the end of each round where the player moved or enemy rounds
 * were reduced. The count is written and read through Save and Load.
 */
using UnityEngine;

public class UseASReduceToEnemyDamageEA : NewEnemyAttribute
{
    /// <summary>
    /// Indexed by the count and clamped to the last entry. For example, with {1, 0.5, 0.2}: no
    /// skill gives ×1, one skill gives ×0.5, and a combined skill or more gives ×0.2.
    /// </summary>
    private OBDEZA.MFloatParam[] _multiplier;//I

    private OBDEZA.MIntParam _e_numUsedASThisRound;//IS
    private int _numUsedASThisRound { get { return _e_numUsedASThisRound.Value; } set { _e_numUsedASThisRound.Value = value; } }//IS
    public UseASReduceToEnemyDamageEA(float[] multiplier)
    {
        _e_numUsedASThisRound = new OBDEZA.MIntParam();
        ArrayLib.ToMHMFloatParamArray(multiplier, ref _multiplier);//I
    }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON143);
        }

        // These are added even when there is no enemy instance, unlike the icon above.
        SkillInstance.useSkillEvent += UseSkillFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }
    protected override void _DeActivate()
    {
        SkillInstance.useSkillEvent -= UseSkillFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void UseSkillFunc(ActiveSkill activeSkill)
    {
        _numUsedASThisRound++;
        if (activeSkill.isCombineSkill)
        {
            _numUsedASThisRound++;
        }
    }

    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
        if (_enemyInstance == enemyInstance && _multiplier.Length > 0)
        {
            if (_numUsedASThisRound > _multiplier.Length - 1)
            {
                damage = damage * _multiplier[_multiplier.Length - 1].Value;
            }
            else
            {
                damage = damage * _multiplier[_numUsedASThisRound].Value;
            }
        }
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _numUsedASThisRound = 0;
        }
    }
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Reserves a slot for the length, writes the count, then fills the slot with the number of
        // values written, here 1.
        int firstPosIndex = saveArrayCounter++;
        saveArray[saveArrayCounter++] = _numUsedASThisRound;
        saveArray[firstPosIndex] = saveArrayCounter - firstPosIndex - 1;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            int posIterator = 0;
            // Reads the count from the array's first element; a null array leaves the count
            // unchanged.
            _numUsedASThisRound = saveArray[posIterator++];
        }
    }
}
