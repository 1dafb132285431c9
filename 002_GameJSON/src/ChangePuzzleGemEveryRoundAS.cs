/*
 * A player active skill that adds a status which, at the start of each enemy round after the
 * player attacked, turns up to a set number of randomly chosen gems of one element into another.
 * The skill object holds the count and both elements. The status copies them when created and, on
 * restore, fetches them again by id through ActiveSkill.SkillInit, because Save writes only turns
 * left and id. Activate picks the icon and subscribes to the enemy-round start.
 * FunctionCalledEachEndRound counts turns down and unsubscribes when they run out or the status is
 * forced to end.
 */
using UnityEngine;

public class ChangePuzzleGemEveryRoundAS : PlayerStatusActiveSkill
{
    /// <summary>
    /// Public so the restore constructor of the status can read them from the skill definition.
    /// </summary>
    public readonly int _numToBeChanged;
    public readonly int _toElement;
    public readonly int _fromElement;

    public ChangePuzzleGemEveryRoundAS(int numToBeChanged, int fromElement, int toElement, int numOfTurn, int id)
    {
        _numToBeChanged = numToBeChanged;
        _toElement = toElement;
        _fromElement = fromElement;
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 77 };
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        SkillInstance.lab.AddStatus(new ChangePuzzleGemEveryRoundStatus(playerMonsterInstance, _numToBeChanged, _fromElement, _toElement, _numOfTurn, _id), true);
    }
}

public class ChangePuzzleGemEveryRoundStatus : PlayerStatus
{
    readonly int _numToBeChanged;
    readonly int _toElement;
    readonly int _fromElement;

    public ChangePuzzleGemEveryRoundStatus(PlayerMonsterInstance playerMonsterInstance, int numToBeChanged, int fromElement, int toElement, int numOfTurn, int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        _numToBeChanged = numToBeChanged;
        _toElement = toElement;
        _fromElement = fromElement;
        turnLeft = numOfTurn;
        this.id = id;
    }

    public ChangePuzzleGemEveryRoundStatus(int[] saveArray, ref int saveArrayCounter)
    {
        // Unlike the other statuses, no player monster index is read here, so
        // _playerMonsterInstance stays unset on restore.
        this.turnLeft = saveArray[saveArrayCounter++];
        this.id = saveArray[saveArrayCounter++];
        // Rebuilds the count and elements from the skill definition for this id, since they are
        // not in the save array.
        ChangePuzzleGemEveryRoundAS activeSkill = (ChangePuzzleGemEveryRoundAS)ActiveSkill.SkillInit(this.id);
        this._numToBeChanged = activeSkill._numToBeChanged;
        this._toElement = activeSkill._toElement;
        this._fromElement = activeSkill._fromElement;
    }

    public override void Activate()
    {
        // Target element codes 1 to 6 each pick an icon; any other value leaves iconIndex as it
        // was.
        switch (_toElement)
        {
            case 1:
                iconIndex = IconIndex.ICON047;
                break;
            case 2:
                iconIndex = IconIndex.ICON046;
                break;
            case 3:
                iconIndex = IconIndex.ICON048;
                break;
            case 4:
                iconIndex = IconIndex.ICON049;
                break;
            case 5:
                iconIndex = IconIndex.ICON050;
                break;
            case 6:
                iconIndex = IconIndex.ICON145;
                break;
        }
        grouping = new int[] { 77 };
        SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
    }

    public override bool FunctionCalledEachEndRound()
    {
        // Example: with turnLeft 2, the first round end leaves 1 and returns false; the second
        // leaves 0, unsubscribes and returns true.
        turnLeft--;
        if (turnLeft <= 0 || forceEndStatus)
        {
            DeActivate();
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void DeActivate()
    {
        SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
    }

    void StartProcessEnemyRoundFunc()
    {
        // Gems change only in rounds where the player attacked.
        if(!Labyrinth.haveAttacked)
            return;

        int[] indices = SkillInstance.GetGemIndexOfElement(_fromElement, true);
        int numToBeChanged = _numToBeChanged;
        // Caps the count at the gems actually found; for example 5 wanted and 3 found changes 3.
        if (numToBeChanged > indices.Length)
            numToBeChanged = indices.Length;
        // Reorders the indices so that the first numToBeChanged of them are the ones passed to
        // Puzzle.SkillChangeElement.
        indices = RandLib.Shuffle(indices, indices.Length, numToBeChanged, 4);
        Puzzle.SkillChangeElement(indices, _toElement, false, numToBeChanged, 4, true, true, 0, false);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Type tag followed by turns left and id only.
        saveArray[saveArrayCounter++] = 65;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
    }
}
