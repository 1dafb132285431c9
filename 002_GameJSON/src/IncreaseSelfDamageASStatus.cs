/*
 * Player status that, on each player-attack event while active, multiplies its owner's aim power
 * by the stored rate and shows the change. Owners whose aim power is 0.1 or less are skipped.
 * Activate subscribes the handler and DeActivate removes it.
 */
using UnityEngine;

public class IncreaseSelfDamageASStatus : PlayerStatus
{
    private float _increaseAttackRate;


    public IncreaseSelfDamageASStatus(PlayerMonsterInstance playerMonsterInstance, float increaseAttackRate, int numOfTurn, int id)
    {
        turnLeft = numOfTurn;
        this.id = id;
        _increaseAttackRate = increaseAttackRate;
        _playerMonsterInstance = playerMonsterInstance;
    }

    public IncreaseSelfDamageASStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        // The rate is stored times ten and truncated, so only one decimal survives a save: 1.55 is
        // written as 15 and read back as 1.5.
        _increaseAttackRate = (float)saveArray[saveArrayCounter++] / 10;
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON027;
        grouping = new int[1];
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }


    void PerformPlayerAttackFunc() {
        if (_playerMonsterInstance.mData.mAimPower > 0.1f)
        {
            _playerMonsterInstance.mData.mAimPower *= _increaseAttackRate;
            _playerMonsterInstance.JumpDigital();
        }
    }



    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Tag 62 first, then the four values in the order the array-reading constructor reads
        // them.
        saveArray[saveArrayCounter++] = 62;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (int)(_increaseAttackRate * 10);
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
    }
}
