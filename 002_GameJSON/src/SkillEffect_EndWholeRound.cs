/*
 * Holds four skill outcomes. One marks gems above a height line with a race status by chance,
 * either on every drop or only on the first drop of a round. One turns random changeable board
 * gems into a target element until a set count is reached, either at once or before the round
 * ends. One registers a puzzle time modifier that adds seconds with a floor. The last hands
 * activation to an EraseGemAfterDropGemStopPS for the player leader. Event handlers added in
 * _Activate are removed again in _DeActivate.
 */
using UnityEngine;
using System.Collections.Generic;
using MH = OBDEZA;
public class SO_DropRaceGemByChance : SkillOutcome
{
	MH.MIntParam[] _mTargetElements;
	MH.MIntParam _mRace = new MH.MIntParam();
	MH.MFloatParam _mDropChance = new MH.MFloatParam(0);
    /// <summary>
    /// When true, gems are marked only on the first drop of a round.
    /// </summary>
    bool _onlyFirstDetectDrop = false;

    /// <summary>
    /// Cleared after the first drop and set again by EndWholeRoundReset, but only after a round in
    /// which the player moved.
    /// </summary>
    bool _isDuringFirstDetectDrop = true;
    public SO_DropRaceGemByChance(int[] targetElement, int race, float dropChance, bool onlyFirstDetectDrop = false)
    {
        _targetElements = targetElement;
        _race = race;
        _dropChance = dropChance;
        _onlyFirstDetectDrop = onlyFirstDetectDrop;
    }
	int[] _targetElements { get { return ArrayLib.ToIntArray(_mTargetElements); } set { ArrayLib.ToMHMIntParamArray(value, ref _mTargetElements); } }
	int _race { get { return _mRace.Value; } set { _mRace.Value = value; } }
	float _dropChance { get { return _mDropChance.Value; } set { _mDropChance.Value = value; } }
	protected override void _Activate()
    {
        SkillInstance.startDropGemEvent += GemDropFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundReset;
    }

    protected override void _DeActivate()
    {
        SkillInstance.startDropGemEvent -= GemDropFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundReset;
    }
    void GemDropFunc()
    {
        if (_onlyFirstDetectDrop)
        {
            if (_isDuringFirstDetectDrop)
            {
                SetRaceGemDrop();
            }
            _isDuringFirstDetectDrop = false;
        }
        else
        {
            SetRaceGemDrop();
        }
    }
    void SetRaceGemDrop()
    {
        float standardHeight;
        // Only gems whose y position is above this line are considered. With vertLineCount 5 the
        // line sits at -2.8, and each extra line raises it by puzzleWorldWidth.
        standardHeight = (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth - 2.8f;
        for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
        {
            PuzzleGem pg = Puzzle.protectedInstance.puzzleGems[i];
            if (pg.myT.position.y > standardHeight)
            {
                // Element 0 counts as a match alongside the listed elements.
                if (pg.element == 0 || _targetElements.Contains(pg.element))
                {
                    float ran = RandLib.Range(0, 1.0f, 1);
                    // A race of 0 turns the effect off whatever the chance.
                    if (ran < _dropChance && _race != 0)
                    {
                        GemStatus pgs = new RaceGemStatus(_race);
                        // Any existing race or weaken status is deactivated and any suck damage
                        // bomb is removed, so the new race status is the only one of these left on
                        // the gem.
                        if (pg.HaveStatus<RaceGemStatus>())
                        {
                            GemStatus ogs = Puzzle.protectedInstance.puzzleGems[i].GetStatus<RaceGemStatus>();
                            ogs.DeActivate();
                        }
                        if (pg.HaveStatus<WeakenGemStatus>())
                        {
                            GemStatus wgs = Puzzle.protectedInstance.puzzleGems[i].GetStatus<WeakenGemStatus>();
                            wgs.DeActivate();
                        }
                        if (pg.IsSuckDamageBombGem())
                        {
                            Puzzle.protectedInstance.puzzleGems[i].RemoveSuckDamageBombGem();
                        }
                        Puzzle.protectedInstance.puzzleGems[i].AddStatus(pgs);
                    }
                }
            }
        }
        // Called once after the loop, even when no gem was changed.
        RaceGemStatus.ClearPrefabCache();
    }
    void EndWholeRoundReset()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _isDuringFirstDetectDrop = true;
        }
    }
}

public class SO_ChangeElementToSpecificAmountOnBoard : SkillOutcome
{
    int _toElement;
    int _toAmount;
    float _reActivePercent;
    bool _changeLv2;
    bool _changeWhenBeforeEndWholeRound;
    SkillCondition _getNumCondition;
    public SO_ChangeElementToSpecificAmountOnBoard(int toElement, int toAmount, bool changeLv2 = false, bool changeWhenBeforeEnd = true)
    {
        _toElement = toElement;
        _toAmount = toAmount;
        _changeLv2 = changeLv2;
        _changeWhenBeforeEndWholeRound = changeWhenBeforeEnd;
    }

    protected override void _Activate()
    {
        if (_changeWhenBeforeEndWholeRound)
        {
            SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
        }
        else
        {
            if (dqy != null && !_isValidDelegate())
            {
                return;
            }
            ChangeGemFunction();
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
    }

    private static List<int> puzzleGemIndex = new List<int>();
    private static bool renewIndex = false;

    int[] GetPuzzleGemIndex()
    {
        int minX = 0;
        // Rows start at 3 on boards taller than 6 lines, otherwise at 0. With vertLineCount 8,
        // rows 3 to 7 across 6 columns give 30 indexes.
        int minY = Puzzle.vertLineCount > 6 ? 3 : 0;
        int maxY = 1000;
        int maxX = 6;

        // These clamps keep both ranges non-negative, so the array size below cannot go negative.
        // maxY is capped at the board height.
        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > 6) maxX = 6;
        if (maxY > Puzzle.vertLineCount) maxY = Puzzle.vertLineCount;

        if (minX > maxX) minX = maxX;
        if (minY > maxY) minY = maxY;

        int[] puzzleGemIndex = new int[(maxX - minX) * (maxY - minY)];
        int ctr = 0;
        for (int x = minX; x < maxX; ++x)
        {
            for (int y = minY; y < maxY; ++y)
            {
                // Indexes are row-major with 6 columns, filled column by column. For example, x 2
                // and y 3 give 20.
                puzzleGemIndex[ctr++] = (y * 6) + x;
            }
        }

        return puzzleGemIndex;
    }

    /// <summary>
    /// The first pass counts the gems locked against skill changes to size the result. The second
    /// pass copies the rest in their original order.
    /// </summary>
    private int[] GetPuzzleGemIndex2()
    {
        int[] idList1 = GetPuzzleGemIndex();
        int i_len = 0;
        for (int i_id1 = 0; i_id1 < idList1.Length; i_id1++)
        {
            if (Puzzle.instance.puzzleGems[idList1[i_id1]].cannotBeChangedBySkill.isTrue)
            {
                i_len++;
            }
        }

        int[] idList2 = new int[idList1.Length - i_len];

        i_len = 0;
        for (int i_id1 = 0; i_id1 < idList1.Length; i_id1++)
        {
            if (Puzzle.instance.puzzleGems[idList1[i_id1]].cannotBeChangedBySkill.isFalse)
            {
                idList2[i_len++] = idList1[i_id1];
            }
        }

        return idList2;
    }

    /// <summary>
    /// Runs only when the player moved this round.
    /// </summary>
    void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            if (dqy != null && !_isValidDelegate())
            {
                return;
            }
            ChangeGemFunction();
        }
    }

    void ChangeGemFunction()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);


        int[] puzzleGemIndex = GetPuzzleGemIndex2();
        List<int> finalIndex = new List<int>();
        int alreadyIsTargetElement = 0;

        for (int i = 0; i < puzzleGemIndex.Length; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[puzzleGemIndex[i]].element == _toElement)
            {
                alreadyIsTargetElement ++;
            }
            else
            {
                finalIndex.Add(puzzleGemIndex[i]);
            }
        }

        // Only the shortfall is converted. If toAmount is 5 and 3 gems already match, 2 are
        // changed. If 7 already match, finalLength is clamped to 0.
        int finalLength = _toAmount - alreadyIsTargetElement;
        if (finalLength < 0)
        {
            finalLength = 0;
        }
        int[] allChangingIndex = RandLib.Shuffle(finalIndex, finalLength, 4);
        // The length of the shuffled result is passed as the count to change.
        Puzzle.SkillChangeElement(allChangingIndex, _toElement, _changeLv2, allChangingIndex.Length, 4, true, true, 0, false);
        // The game is saved right after the change is made.
        RestoreGameplay.SaveGame(false);

    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        if (_getNumCondition != null)
        {
            _getNumCondition.Save(saveArray, ref saveArrayCounter);
        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        if (_getNumCondition != null)
        {
            _getNumCondition.Load(saveArray, ref saveArrayCounter);
        }
    }
}
//-----
public class SO_AddMoveGemTime : SkillOutcome
{
    /// <summary>
    /// Set only after the delegate check passes, so deactivation removes the time function only if
    /// it was registered.
    /// </summary>
    bool _activated;
	MH.MFloatParam _e_addedTime = new MH.MFloatParam();
	/// <summary>
	/// When set, it supplies the added time in place of the constructor value. It is read at
	/// activation or at round end, depending on the activation time.
	/// </summary>
	FloatInterface _overrideAddedTime;
    SkillActiviateTime _activiateTime;
    float _minMovGemTim;
    public SO_AddMoveGemTime(float addedTime, SkillActiviateTime activiateTime = SkillActiviateTime.None, float minMovGemTim = 0)
    {
        this._addedTime = addedTime;
        this._overrideAddedTime = null;
        _activated = false;
        _activiateTime = activiateTime;
        _minMovGemTim = minMovGemTim;
    }
    /// <summary>
    /// This constructor leaves _addedTime at the default of MFloatParam until an override value or
    /// Load sets it.
    /// </summary>
    public SO_AddMoveGemTime(FloatInterface overrideAddedTime, SkillActiviateTime activiateTime = SkillActiviateTime.None, float minMovGemTim = 0)
    {
        this._overrideAddedTime = overrideAddedTime;
        _activated = false;
        _activiateTime = activiateTime;
        _minMovGemTim = minMovGemTim;
    }
	float _addedTime { get { return _e_addedTime.Value; } set { _e_addedTime.Value = value; } }
	protected override void _Activate()
    {
        if (!_isValidDelegate())
            return;
        _activated = true;
        switch (_activiateTime)
        {
            case SkillActiviateTime.None:
                // Skipped while restoring, so a value brought back by Load is kept.
                if (_overrideAddedTime != null && !RestoreGameplay.isRestoring)
                {
                    _addedTime = _overrideAddedTime.Value;
                }
                break;
            case SkillActiviateTime.EachRound:
                // For EachRound, the override is not read here. _addedTime is refreshed at each
                // round end after a move.
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
            case SkillActiviateTime.Deactive_BeforeEndWholeRound:
                if (_overrideAddedTime != null && !RestoreGameplay.isRestoring)
                {
                    _addedTime = _overrideAddedTime.Value;
                }
                SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundEvent_Reset;
                break;
            default:
                break;
        }
        // Registered for every activation time once the delegate check has passed.
        Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, -99);
    }

    void BeforeEndWholeRoundEvent_Reset()
    {
      if(Puzzle.protectedData.haveMoved)
      {
        // This ends the outcome at the first round end that follows a move, which removes the time
        // bonus.
        DeActivate();
        ForceDeActivate();
      }
    }

    void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved && _overrideAddedTime != null)
        {
            _addedTime = _overrideAddedTime.Value;
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundEvent_Reset;
        if (_activated)
        {
            Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
        }
    }

    void ChangeTimeFunc()
    {
        // For example, a time of 8 with an added time of -3 gives 5, which the minimum of 6 then
        // lifts to 6.
        Puzzle.protectedData.timeBarCountDownTime += _addedTime;

        if (Puzzle.protectedData.timeBarCountDownTime < _minMovGemTim)
        {
            Puzzle.protectedData.timeBarCountDownTime = _minMovGemTim;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Stored as truncated hundredths, so 1.237 is saved as 123 and loads back as 1.23.
        saveArray[saveArrayCounter++] = ((int)(this._addedTime * 100));
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _addedTime = ((float)saveArray[saveArrayCounter++] / 100);
    }
}
//-----
public class SO_EraseGemAfterDropGemStop : SkillOutcome
{
    /// <summary>
    /// Both constructors pass their arguments straight through. They differ only in taking one
    /// erase element or an array of them.
    /// </summary>
    EraseGemAfterDropGemStopPS _eraseGemOverride;
    public SO_EraseGemAfterDropGemStop(PlayerMonsterGetType type, int[] args, int eraseElement, float percentagePerErase, float maxPercentage, int maxOfEraseTime = 1, SkillCondition[] skillCondition = null, bool isRecover = false, bool doNothing = false, int eraseType = 0, bool optionalErase = false, bool isNeedMinEraseForPercentage = false, int minNumOfErase = 0)
    {
        _eraseGemOverride = new EraseGemAfterDropGemStopPS(type, args, eraseElement, percentagePerErase, maxPercentage, maxOfEraseTime, skillCondition, isRecover, doNothing, eraseType, optionalErase, isNeedMinEraseForPercentage, minNumOfErase);
    }

    public SO_EraseGemAfterDropGemStop(PlayerMonsterGetType type, int[] args, int[] eraseElements, float percentagePerErase, float maxPercentage, int maxOfEraseTime = 1, SkillCondition[] skillCondition = null, bool isRecover = false, bool doNothing = false, int eraseType = 0, bool optionalErase = false, bool isNeedMinEraseForPercentage = false, int minNumOfErase = 0)
    {
        _eraseGemOverride = new EraseGemAfterDropGemStopPS(type, args, eraseElements, percentagePerErase, maxPercentage, maxOfEraseTime, skillCondition, isRecover, doNothing, eraseType, optionalErase, isNeedMinEraseForPercentage, minNumOfErase);
    }

    protected override void _Activate()
    {
        // Activation and deactivation both act on the current player leader.
        _eraseGemOverride.Activate(Labyrinth.playerLeader);
    }

    protected override void _DeActivate()
    {
        _eraseGemOverride.DeActivate(Labyrinth.playerLeader);
    }
}
