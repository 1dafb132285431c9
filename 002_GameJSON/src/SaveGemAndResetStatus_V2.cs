/*
 * A per-player status that snapshots 30 board gems the first time it activates: their element,
 * their level and, if requested, their race. At the end of every round in which the player moved,
 * it writes that snapshot back onto the board. _hasActivate marks that a snapshot exists. It is
 * saved, so a reloaded status keeps its stored board instead of taking a new one. Save and the
 * save-array constructor share one field order.
 */
using UnityEngine;
using OBDEZA;

public class SaveGemAndResetStatus_V2 : PlayerStatus
{
    public MIntArray _puzzleElement;
    public MIntArray _puzzleLv;
    public MIntArray _puzzleRace;
    MBoolParam _saveRace;

    private MBoolParam _e_hasActivate = new MBoolParam(false);

    public SaveGemAndResetStatus_V2(PlayerMonsterInstance playerMonsterInstance, int[] groupingIn, IconIndex iconIndexIn, int numOfTurn, int id, bool saveRace)
    {
        this._playerMonsterInstance = playerMonsterInstance;
        this.grouping = groupingIn;
        this.iconIndex = iconIndexIn;
        this.turnLeft = numOfTurn;
        this.id = id;
		this._saveRace = new MBoolParam (saveRace);
    }

    public SaveGemAndResetStatus_V2(int[] saveArray, ref int saveArrayCounter)
    {
        // Fields come back in the order Save writes them after its leading value.
        this.turnLeft = saveArray[saveArrayCounter++];
        this.id = saveArray[saveArrayCounter++];
        this.iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        this._hasActivate = saveArray[saveArrayCounter++] == 1;
		this._saveRace = new MBoolParam(saveArray [saveArrayCounter++] == 1);
        _puzzleElement = new MIntArray(30);
        _puzzleLv = new MIntArray(30);
        _puzzleRace = new MIntArray(30);
        ActiveSkill activeSkill = ActiveSkill.SkillInit(id);

        SaveGemAndResetStatusAS_V2 saveGemAndResetStatusASV2 = SkillInstance.GetActiveSkillFromMultiActiveSkill<SaveGemAndResetStatusAS_V2>(activeSkill);

        // Grouping is copied from the SaveGemAndResetStatusAS_V2 inside the skill built for this
        // id. If none is found, grouping stays unset.
        if (saveGemAndResetStatusASV2 != null)
        {
            this.grouping = (int[])saveGemAndResetStatusASV2._grouping;
        }

        // Each gem takes three slots (element, level, race), so 90 values follow the header
        // fields.
        for (int i = 0; i < 30; i++)
        {
            this._puzzleElement[i] = saveArray[saveArrayCounter++];
            this._puzzleLv[i] = saveArray[saveArrayCounter++];
            this._puzzleRace[i] = saveArray[saveArrayCounter++];
        }
    }

    private bool _hasActivate
    {
        get{ return _e_hasActivate.Value;}
        set{ _e_hasActivate.Value = value;}
    }

    public override void Activate()
    {
        // The snapshot is taken only once per activation period. DeActivate clears the flag, so a
        // later Activate takes a new snapshot.
        if (!_hasActivate)
        {
            _hasActivate = true;
            SaveGemFunc();
        }

        SkillInstance.beforeEndWholeRoundEvent+= BeforeEndWholeRoundFunc;
    }

    public override void DeActivate()
    {
        _hasActivate = false;
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
    }

    void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            LoadGemFunc();
        }
    }

    void SaveGemFunc()
    {
        _puzzleElement = new MIntArray(30);
        _puzzleLv = new MIntArray(30);
        _puzzleRace = new MIntArray(30);
        int addLength = 0;
        // On a board with more than five vertical lines, the snapshot starts at index 18 (3 * 6)
        // and covers gems 18 to 47. Otherwise it covers gems 0 to 29.
        if (Puzzle.vertLineCount > 5) 
		{
			addLength = 3 * 6;
		}
        for (int i = 0; i < 30; i++)
        {
            _puzzleElement[i] = Puzzle.instance.puzzleGems[i + addLength].element;
            _puzzleLv[i] = Puzzle.instance.puzzleGems[i + addLength].gemLv;
            // Without _saveRace the race slots stay 0. A gem lacking RaceGemStatus also records 0.
            if (_saveRace.Value == true)
			{
                _puzzleRace[i] = Puzzle.instance.puzzleGems[i + addLength].HaveStatus<RaceGemStatus>() ? 
					Puzzle.instance.puzzleGems[i + addLength].GetStatus<RaceGemStatus>().GetRace() : 0;
			}
        }
        // The snapshot is persisted at once through RestoreGameplay.SaveGame.
        RestoreGameplay.SaveGame(false);
    }

    void LoadGemFunc()
    {

        int addLength = 0;
        // Uses the same offset as SaveGemFunc, so each stored value returns to the cell it came
        // from.
        if (Puzzle.vertLineCount > 5) 
		{
			addLength = 3 * 6;
		}
        for (int i = 0; i < _puzzleElement.Count; i++)
        {
            Puzzle.SkillChangeElement(new int[] { i + addLength }, _puzzleElement[i],false,1,4,true,true,0,false);
            Puzzle.SkillChangeLV(new int[] { i + addLength }, 1, 4, _puzzleLv[i]);
            Puzzle.SkillChangeRace(new int[] { i + addLength }, 1, 4, _puzzleRace[i]);
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 141;
        saveArray[saveArrayCounter++] = this.turnLeft;
        saveArray[saveArrayCounter++] = this.id;
        saveArray[saveArrayCounter++] = (int)this.iconIndex;
        saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = this._hasActivate ? 1 : 0;
		saveArray [saveArrayCounter++] = this._saveRace.Value ? 1 : 0;
        for (int i = 0; i < 30; i++)
        {
            saveArray[saveArrayCounter++] = _puzzleElement[i];
            saveArray[saveArrayCounter++] = _puzzleLv[i];
            saveArray[saveArrayCounter++] = _puzzleRace[i];
        }
    }
}
