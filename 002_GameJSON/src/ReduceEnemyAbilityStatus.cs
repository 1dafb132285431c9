/*
 * Scales one enemy's attack or defence by 1 minus a fraction for a number of turns. Activate picks
 * the icon and registers that factor on the matching stat manager, keyed by this status.
 * DeActivate removes the same entry, so it must follow Activate on the same status. Save and the
 * loading constructor share one int layout in which the fraction is kept in ten-thousandths.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReduceEnemyAbilityStatus : EnemyStatus
{
    private OBDEZA.MFloatParam _e_reducePercent = new OBDEZA.MFloatParam();
    float _reducePercent
	{
		get{ return _e_reducePercent.Value; }
		set{ _e_reducePercent.Value = value; }
	}
    private OBDEZA.MIntParam _e_abilityType = new OBDEZA.MIntParam();
    int _abilityType
	{
		get{ return _e_abilityType.Value; }
		set{ _e_abilityType.Value = value; }
	}
    private EnemyData _enemyData;
    public ReduceEnemyAbilityStatus(PlayerMonsterInstance playerMonsterInstance, int abilityType, int numOfTurn, float reducePercent, int id, int[] grouping = null)
    {
        _playerMonsterInstance = playerMonsterInstance;
        _abilityType = abilityType;
        turnLeft = numOfTurn;
        _reducePercent = reducePercent;
        this.id = id;
        this.grouping = grouping;
    }
    /// <summary>
    /// Reads fields in the order Save writes them after its type code; a saved group length of 0
    /// leaves grouping null, so a saved empty array and a saved null both load as null.
    /// </summary>
    public ReduceEnemyAbilityStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _abilityType = saveArray[saveArrayCounter++];
        _reducePercent = saveArray[saveArrayCounter++] / 10000f;
        turnLeft = saveArray[saveArrayCounter++];
        this.id = saveArray[saveArrayCounter++];
        int groupLength = saveArray[saveArrayCounter++];
        if(groupLength > 0)
        {
            grouping = new int[groupLength];
            for(int i = 0; i < groupLength; i++)
            {
                grouping[i] = saveArray[saveArrayCounter++];
            }
        }
    }
    public override void Activate(EnemyInstance enemyInstance)
    {
        // An _abilityType of 1 means defence; 0 and every other value mean attack, both for the
        // icon and for the stat that is changed.
        switch(_abilityType)
        {
            case 0:
            default:
                iconIndex = IconIndex.ICON215;
                break;
            case 1:
                iconIndex = IconIndex.ICON026;
                break;
        }
        _enemyData = enemyInstance.mData;
        switch(_abilityType)
        {
            case 0:
            default:
                // With _reducePercent 0.25 the attack is multiplied by 0.75.
                _enemyData.mAttackManager.Multiply(1f-_reducePercent, this);
                break;
            case 1:
                _enemyData.mDefenceManager.Multiply(1f-_reducePercent, this);
                break;
        }
    }
    public override void DeActivate()
    {
        // Uses the _enemyData kept by Activate and removes by this status as the key, so only this
        // status's own factor is taken off.
        switch(_abilityType)
        {
            case 0:
            default:
                _enemyData.mAttackManager.Remove(this);
                break;
            case 1:
                _enemyData.mDefenceManager.Remove(this);
                break;
        }
    }

    public override EnemyStatus New()
    {
        // The copy carries the current turnLeft, not the original turn count.
        return new ReduceEnemyAbilityStatus(_playerMonsterInstance, _abilityType, turnLeft, _reducePercent, id, grouping);
    }
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 90; // Defined in RestoreExecute.cs
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _abilityType;
        // The fraction is stored as a whole number of ten-thousandths, truncated: 0.25 becomes
        // 2500 and loads back as 0.25, while 0.12345 becomes 1234 and loads as 0.1234.
        saveArray[saveArrayCounter++] = (int)(_reducePercent * 10000f);
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = this.id;
        if(grouping != null)
        {
            saveArray[saveArrayCounter++] = grouping.Length;
            for(int i = 0; i < grouping.Length; i++)
            {
                saveArray[saveArrayCounter++] = grouping[i];
            }
        }
        else
        {
            saveArray[saveArrayCounter++] = 0;
        }
    }
}
