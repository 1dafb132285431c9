/*
 * A player active skill that plays a sound and adds a status which makes the puzzle time bar
 * longer while it lasts and, until its first whole round ends, gives one extra turn for each
 * killed enemy of a chosen element. Activate registers the time hook with Puzzle and subscribes to
 * the death and whole-round-end events. The first round end drops those two subscriptions, so the
 * kill bonus stops after it. DeActivate removes all three hooks. firstTurnPassed is saved so a
 * restored status knows whether to subscribe again.
 */
using UnityEngine;

public class ChangeMovePuzzleTimeStatus_AS : PlayerStatusActiveSkill
{
    /// <summary>
    /// Element code compared with a dead enemy's element; passed on unchanged to the status.
    /// </summary>
    int _addRoundWhenKillThisElement;

    public ChangeMovePuzzleTimeStatus_AS(int numOfTurn, int id, int addRoundWhenKillThisElement)
    {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 86 };
        _addRoundWhenKillThisElement = addRoundWhenKillThisElement;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        SkillInstance.lab.AddStatus(new ChangeMovePuzzleTimeStatus(playerMonsterInstance, _numOfTurn, _id, _addRoundWhenKillThisElement), true);
    }
}

public class ChangeMovePuzzleTimeStatus : PlayerStatus
{
    int _addRoundWhenKillThisElement;
    /// <summary>
    /// 0 until EndWholeRoundFunc runs, then 1; it is written to and read back from the save array.
    /// </summary>
    int firstTurnPassed;

    public ChangeMovePuzzleTimeStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int addRoundWhenKillThisElement)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _addRoundWhenKillThisElement = addRoundWhenKillThisElement;
    }

    /// <summary>
    /// Reads the five values Save writes after its 69, in the same order.
    /// </summary>
    public ChangeMovePuzzleTimeStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _addRoundWhenKillThisElement = saveArray[saveArrayCounter++];
        firstTurnPassed = saveArray[saveArrayCounter++];
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON014;
        grouping = new int[] { 86 };

        Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, 3);
        // After a restore past the first round, neither the death nor the round-end handler is
        // hooked again, so a kill no longer adds turns.
        if (firstTurnPassed == 0)
        {
            SkillInstance.dieEvent += DieFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }

        SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
    }

    public override void DeActivate()
    {
        Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
        // Removing a handler that EndWholeRoundFunc already removed is a no-op for C# events, so
        // this is right before or after the first round.
        SkillInstance.dieEvent -= DieFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance, null);
    }

    void ChangeTimeFunc()
    {
        // Each call adds 4 to the countdown time that Puzzle uses for the move.
        Puzzle.protectedData.timeBarCountDownTime += 4;
    }

    void DieFunc(EnemyInstance ei)
    {
        // For example, with _addRoundWhenKillThisElement 3, killing an element-3 enemy raises
        // turnLeft from 2 to 3; a null enemy or null data adds nothing.
        if (ei != null && ei.mData != null && ei.mData.mElement == _addRoundWhenKillThisElement)
        {
            turnLeft++;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Type tag read ahead of the five values that the save-array constructor consumes.
        saveArray[saveArrayCounter++] = 69;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _addRoundWhenKillThisElement;
        saveArray[saveArrayCounter++] = firstTurnPassed;
    }

    private void EndWholeRoundFunc()
    {
        // Marks the first round as done and drops both handlers, which ends the kill bonus for the
        // rest of the status.
        firstTurnPassed = 1;
        SkillInstance.dieEvent -= DieFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }
}
