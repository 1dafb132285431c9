/*
 * Lowers an enemy's defence for a number of turns. The status registers a multiplier with the
 * enemy's mDefenceManager and removes it again by the same key. Save and the int[] constructor
 * store the percent scaled by 10000.
 */
using UnityEngine;
using OBDEZA;

public class ReduceEnemyDefenceStatus : EnemyStatus
{
    private EnemyData _enemyData;
    private readonly float _reducePercent;

    public ReduceEnemyDefenceStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float reducePercent, int id)
        : base()
    {
        _playerMonsterInstance = playerMonsterInstance;
        this.turnLeft = numOfTurn;
        this._reducePercent = reducePercent;
        this.id = id;
    }

    /// <summary>
    /// Reads the owner index, percent, turnLeft and id in Save's order after its skill id. For
    /// example, 2500 becomes 0.25.
    /// </summary>
    public ReduceEnemyDefenceStatus(int[] saveArray, ref int saveArrayCounter)
        : base()
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        this._reducePercent = saveArray[saveArrayCounter++] / 10000f;
        this.turnLeft = saveArray[saveArrayCounter++];
        this.id = saveArray[saveArrayCounter++];
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        iconIndex = IconIndex.ICON004;
        // Kept so DeActivate reaches the same defence manager. DeActivate relies on Activate
        // having run first.
        _enemyData = enemyInstance.mData;
        // A 0.25 reduction multiplies defence by 0.75. The status itself is the key, so DeActivate
        // removes just this entry.
        _enemyData.mDefenceManager.Multiply(1f - _reducePercent, this);
        grouping = new int[] { 10 };
    }

    public override void DeActivate()
    {
        _enemyData.mDefenceManager.Remove(this);
    }

    public override EnemyStatus New()
    {
        return new ReduceEnemyDefenceStatus(_playerMonsterInstance, turnLeft, _reducePercent, id);
    }
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EnemyStatusSkillID.DEFENSE_DOWN;
        saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
        // Truncated to four decimal places of the fraction, so 0.25 becomes 2500.
        saveArray[saveArrayCounter++] = (int)(this._reducePercent * 10000);
        saveArray[saveArrayCounter++] = this.turnLeft;
        saveArray[saveArrayCounter++] = this.id;
    }
}
