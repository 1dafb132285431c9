/*
 * Implements a player status that snapshots the element and level of 30 puzzle gems when first
 * activated and writes them back at the end of a whole round in which the puzzle was moved.
 * Activate takes the snapshot and subscribes BeforeEndWholeRoundFunc to
 * SkillInstance.beforeEndWholeRoundEvent. That handler restores the gems and unsubscribes once
 * haveMoved is true. Save and the array constructor round-trip the snapshot along with the
 * activation flag.
 */
using UnityEngine;

public class SaveGemAndResetStatus : PlayerStatus
{

    public OBDEZA.MIntArray _puzzleElement;
    public OBDEZA.MIntArray _puzzleLv;
    private OBDEZA.MBoolParam _e_hasActivate = new OBDEZA.MBoolParam(false);

    public SaveGemAndResetStatus(PlayerMonsterInstance playerMonsterInstance, int[] groupingIn, IconIndex iconIndexIn, int numOfTurn, int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        grouping = groupingIn;

        iconIndex = iconIndexIn;
        turnLeft = numOfTurn;
        this.id = id;
    }

    /// <summary>
    /// Mirrors Save after its leading 98 tag: the header fields, the activation flag as 1 or 0,
    /// then 30 interleaved element and level pairs.
    /// </summary>
    public SaveGemAndResetStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _hasActivate = saveArray[saveArrayCounter++] == 1 ? true : false;


        _puzzleElement = new OBDEZA.MIntArray(30);
        _puzzleLv = new OBDEZA.MIntArray(30);

        // Only grouping comes from the skill definition; if the lookup fails it stays unset, with
        // no error logged.
        ActiveSkill gettedSkill = ActiveSkill.SkillInit(id);
        SaveGemAndResetStatusAS gettedSkillWithT = SkillInstance.GetActiveSkillFromMultiActiveSkill<SaveGemAndResetStatusAS>(gettedSkill);
        if (gettedSkillWithT != null)
        {
            grouping = (int[])gettedSkillWithT._grouping;
        }

        for (int i = 0; i < 30; i++)
        {
            _puzzleElement[i] = saveArray[saveArrayCounter++];
            _puzzleLv[i] = saveArray[saveArrayCounter++];
        }
    }

    private bool _hasActivate
    {
        get { return _e_hasActivate.Value; }
        set { _e_hasActivate.Value = value; }
    }

    /// <summary>
    /// The flag keeps a restored or re-activated status from overwriting the original snapshot.
    /// Subscription happens on every call, so this must be paired with DeActivate.
    /// </summary>
    public override void Activate()
    {
        if (!_hasActivate)
        {
            _hasActivate = true;
            SaveGemFunc();
        }
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }

    public override void DeActivate()
    {
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
    }

    /// <summary>
    /// Runs every round end but acts only after a move. Resetting the flag lets a later Activate
    /// take a fresh snapshot.
    /// </summary>
    void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _hasActivate = false;
            LoadGemFunc();
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
        }
    }

    /// <summary>
    /// When vertLineCount exceeds 5, indices are offset by 18, so the same 30 slots are read as
    /// LoadGemFunc writes back.
    /// </summary>
    void SaveGemFunc()
    {
        _puzzleElement = new OBDEZA.MIntArray(30);
        _puzzleLv = new OBDEZA.MIntArray(30);

        int indexPlus = 0;
        if (Puzzle.vertLineCount > 5)
        {
            indexPlus = 18;
        }

        for (int i = 0; i < 30; i++)
        {
            _puzzleElement[i] = Puzzle.instance.puzzleGems[i + indexPlus].element;
            _puzzleLv[i] = Puzzle.instance.puzzleGems[i + indexPlus].gemLv;
        }
        // Persists the snapshot immediately so it survives a reload before the round ends.
        RestoreGameplay.SaveGame();
    }

    /// <summary>
    /// Writes back through the puzzle's skill change calls slot by slot, using the same 18 offset
    /// rule as SaveGemFunc.
    /// </summary>
    void LoadGemFunc()
    {
        int indexPlus = 0;
        if (Puzzle.vertLineCount > 5)
        {
            indexPlus = 18;
        }

        for (int i = 0; i < _puzzleElement.Count; i++)
        {
            Puzzle.SkillChangeElement(new int[1] { i + indexPlus }, _puzzleElement[i], false);
            Puzzle.SkillChangeLV(new int[1] { i + indexPlus }, 1, 4, _puzzleLv[i], false);
        }
    }


    //========================

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes 2 + 4 + 60 = 66 ints in total, including the tag and the activation flag.
        saveArray[saveArrayCounter++] = 98;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (int)iconIndex;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _hasActivate == true ? 1 : 0;
        for (int i = 0; i < 30; i++)
        {
            saveArray[saveArrayCounter++] = _puzzleElement[i];
            saveArray[saveArrayCounter++] = _puzzleLv[i];
        }
    }
}
