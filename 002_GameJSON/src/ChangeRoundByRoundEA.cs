using System;
using UnityEngine;

/// <summary>
/// Boss attribute: activates one attribute from the array each whole round, and wraps to the start
/// when looping.
/// </summary>
public class ChangeRoundByRoundEA : NewEnemyAttribute
{
    private Int32 roundCounter;

	public EnemyAttribute[] _enemyAttributeArray;
    private Boolean _looping;

    public ChangeRoundByRoundEA(EnemyAttribute[] enemyAttributeArray, Boolean looping = true)
    {
        _looping = looping;
        _enemyAttributeArray = enemyAttributeArray;
    }

    protected override void _Activate()
    {
        // During a restore, Load activates the saved attribute, so activating here would run it a
        // second time.
        if (RestoreGameplay.isRestoring)
        {
            return;
        }

        if (_enemyAttributeArray == null || _enemyAttributeArray.Length == 0)
        {
            return;
        }

        _enemyAttributeArray[0].Activate(_enemyInstance);

        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc; 


        roundCounter = 0;
        RestoreGameplay.SaveGame(false);
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void EndWholeRoundFunc()
    {
        // Only rounds in which the player moved and is still alive count.
        if (Puzzle.protectedData.haveMoved  && PlayerData.mCurrentHP >= 1)
        {
            Boolean destroyRewardObject = true;
            _enemyAttributeArray[roundCounter].DeActivate(ref destroyRewardObject);

            // With looping, 3 attributes go 0,1,2,0. Without looping, the index may reach Length,
            // and that stops the rotation.
            roundCounter = roundCounter + 1 >= _enemyAttributeArray.Length && _looping  ? 0 : roundCounter + 1;


            if (roundCounter >= _enemyAttributeArray.Length && !_looping )
            {
                SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
            }
            else
            {
                _enemyAttributeArray[roundCounter].Activate(_enemyInstance);
            }
         
            RestoreGameplay.SaveGame(false);
        }
    }

    public override void Save(Int32[] saveArray, ref Int32 saveArrayCounter)
    {
        // lengthSlot reserves a slot for the block length, which is filled in after the child
        // attribute writes its own data.
        var lengthSlot = saveArrayCounter;


        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = roundCounter;
        if (roundCounter < _enemyAttributeArray.Length)
        {
            _enemyAttributeArray[roundCounter].Save(saveArray, ref saveArrayCounter);
        }
        // The length excludes the header itself, so Load sees roundCounter at [0], the child's
        // length at [1] and the child's data after it.
        saveArray[lengthSlot] = saveArrayCounter - lengthSlot - 1;
    }

    public override void Load(Int32[] saveArray)
    {
        roundCounter = saveArray[0];

        if (_looping || roundCounter < _enemyAttributeArray.Length)
        {
            roundCounter = roundCounter >= _enemyAttributeArray.Length && _looping ? 0 : roundCounter;
            _enemyAttributeArray[roundCounter].Activate(_enemyInstance);
            // The child's own data starts at index 2, after its length header.
            Int32[] attributeSaveArray = new Int32[saveArray[1]];
            Array.Copy(saveArray, 2, attributeSaveArray, 0, saveArray[1]);

            _enemyAttributeArray[roundCounter].Load(attributeSaveArray);

            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
    }
}
