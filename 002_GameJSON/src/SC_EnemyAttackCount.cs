/*
 * Skill conditions that count events during puzzle rounds and report through IsValid whether a
 * threshold is met. The counts cover enemy hits on the player, distinct element types eaten,
 * combos or gems of chosen elements, and columns with enough eaten gems; one more check tests
 * whether all player monsters share one attack value. Each counting class subscribes handlers to
 * SkillInstance events in _Activate and removes them in _DeActivate, so a count only advances
 * between those two calls. The eat-combo handlers share one gate: combos before the first new gem
 * drop count when isCountFirstDetect is set, and later ones count when isCountDropCombo is set.
 * FirstGemMoveDownFunc closes that first phase. Most classes clear their counts at
 * endWholeRoundEvent, some only when Puzzle.protectedData.haveMoved is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region Condition

/// <summary>
/// Counts alterToPlayerDamageEvent calls that carry negative damage from a non-null enemy outside
/// testing, and compares that count with a required number.
/// </summary>
public class SC_EnemyAttackCount : SkillCondition
{
    private OBDEZA.MIntParam _e_attackNumRequired = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_attackCount = new OBDEZA.MIntParam();
    /// <summary>
    /// Holds the reverse flag as an int, 1 for true and 0 for false; the _reverse property converts
    /// it in both directions.
    /// </summary>
    private OBDEZA.MIntParam _e_reverse = new OBDEZA.MIntParam();

    /// <summary>
    /// When set, a count exactly equal to the requirement passes even in reverse mode. Example with
    /// required 3 and reverse: count 3 fails 3 &lt; 3 but passes here, so reverse with needEqual
    /// means count &lt;= 3.
    /// </summary>
    private bool _needEqual;
    /// <summary>
    /// When set, round ends leave the count alone, so hits add up across rounds; _Activate and
    /// _DeActivate still zero it.
    /// </summary>
    private bool _isCountWholeBattle;

    public SC_EnemyAttackCount(int attackNumRequired, bool reverse = false, bool needEqual = false,bool isCountWholeBattle = false)
    {
        _attackNumRequired = attackNumRequired;
        _reverse = reverse;
        _needEqual = needEqual;
        _isCountWholeBattle = isCountWholeBattle;
    }

    int _attackNumRequired
    {
        get { return _e_attackNumRequired.Value; }
        set { _e_attackNumRequired.Value = value; }
    }
    int _attackCount
    {
        get { return _e_attackCount.Value; }
        set { _e_attackCount.Value = value; }
    }
    bool _reverse
    {
        // Any non-zero stored value reads as true, not only 1.
        get { return (_e_reverse.Value == 0) ? false : true; }
        set { _e_reverse.Value = value ? 1 : 0; }
    }

    /// <summary>
    /// The normal test is count &gt;= required, and reverse is its exact complement. Example with
    /// required 2: counts 0 and 1 fail and 2 or more pass; with reverse, 0 and 1 pass.
    /// </summary>
    public override bool IsValid()
    {
        if (_needEqual && _attackCount == _attackNumRequired)
        {
            return true;
        }

        if ((!_reverse && (_attackCount >= _attackNumRequired)) || (_reverse && (_attackCount < _attackNumRequired)))
        {
            return true;
        }

        return false;
    }

    protected override void _Activate()
    {
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // The count restarts at zero on every activation, so hits taken before activation never
        // count.
        _attackCount = 0;
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        _attackCount = 0;
    }

    void EndWholeRoundFunc()
    {
        // Clears only at the end of a round in which the player moved and whole-battle counting is
        // off; a round without a move keeps its count.
        if (Puzzle.protectedData.haveMoved && !_isCountWholeBattle)
        {
            _attackCount = 0;
        }
    }

    /// <summary>
    /// Adds one per call with negative damage, whatever its size; damage is read but never written
    /// back. Calls with isTesting are skipped, and so are calls with no enemy.
    /// </summary>
    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
    int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (damage < 0 && !isTesting && enemyInstance != null)
        {
            _attackCount++;
        }

    }

    /// <summary>
    /// Writes one int at saveArrayCounter and advances it; Load must read the same single slot in
    /// the same order, or later conditions read shifted values.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _attackCount;
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _attackCount = saveArray[saveArrayCounter++];
    }
}

/// <summary>
/// Same threshold test without the exact-match or whole-battle options. The count is not zeroed on
/// activation or at round end; only _DeActivate and Load change it apart from hits.
/// </summary>
public class SC_EnemyAttackCountV2 : SkillCondition
{
    private OBDEZA.MIntParam _e_attackNumRequired = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_attackCount = new OBDEZA.MIntParam(0);
    private OBDEZA.MIntParam _e_reverse = new OBDEZA.MIntParam();


    public SC_EnemyAttackCountV2(int attackNumRequired, bool reverse = false)
    {
        _attackNumRequired = attackNumRequired;
        _reverse = reverse;
    }

    int _attackNumRequired
    {
        get { return _e_attackNumRequired.Value; }
        set { _e_attackNumRequired.Value = value; }
    }
    int _attackCount
    {
        get { return _e_attackCount.Value; }
        set { _e_attackCount.Value = value; }
    }
    bool _reverse
    {
        get { return (_e_reverse.Value == 0) ? false : true; }
        set { _e_reverse.Value = value ? 1 : 0; }
    }

    public override bool IsValid()
    {
        if ((!_reverse && (_attackCount >= _attackNumRequired)) || (_reverse && (_attackCount < _attackNumRequired)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaves the count untouched, so a value restored by Load before activation is kept.
    /// </summary>
    protected override void _Activate()
    {
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        _attackCount = 0;
    }

    /// <summary>
    /// Has no body, so round ends do not change the count; hits keep adding until _DeActivate
    /// zeroes it.
    /// </summary>
    void EndWholeRoundFunc()
    {
        
    }

    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
    int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Unlike the first class, calls with a null enemyInstance are counted too.
        if (damage < 0  && !isTesting)
        {
            _attackCount++;
        }

    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _attackCount;
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _attackCount = saveArray[saveArrayCounter++];
    }
}

/// <summary>
/// Counts how many distinct elements from _countElements were eaten this round; each element adds
/// at most once until the round resets.
/// </summary>
public class SC_NumOfElementTypeAte : SkillCondition
{
    private OBDEZA.MIntParam _e_requiredNum = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_achievedNum = new OBDEZA.MIntParam();

    /// <summary>
    /// _eatenElements records the elements already counted, which blocks duplicates; _countElements
    /// lists the qualifying elements.
    /// </summary>
    protected OBDEZA.MIntArray _eatenElements = new OBDEZA.MIntArray();
    protected OBDEZA.MIntArray _countElements = new OBDEZA.MIntArray();

    private OBDEZA.MBoolParam _e_isCountDropCombo = new OBDEZA.MBoolParam(false);
	private OBDEZA.MBoolParam _e_isAboveOK = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isReverse = new OBDEZA.MBoolParam(false);

	private OBDEZA.MBoolParam _e_isDuringFirstDetect = new OBDEZA.MBoolParam(false);
	private OBDEZA.MBoolParam _e_isCountFirstDetect = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_displayHint = new OBDEZA.MBoolParam(false);

    public SC_NumOfElementTypeAte(int[] countElements, int requiredNum,
		bool isAboveOK = true, bool isReverse = false, bool isCountFirstDetect = true,
        bool isCountDropCombo = true, bool displayHint = false,
        bool isLast = false, bool useActualErased = false, bool increaseDropChancePointAgain = false, bool isCheckWithMaxErased = false)
    {
        // A null countElements leaves the default empty array, so no element ever matches and
        // _achievedNum stays 0.
        if (countElements != null)
            _countElements = new OBDEZA.MIntArray(countElements);
        _isLast = isLast;
        _useActualErased = useActualErased;
        _isCheckWithMaxErased = isCheckWithMaxErased;
        _requiredNum = requiredNum;
        _isAboveOK = isAboveOK;
        _isReverse = isReverse;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        _displayHint = displayHint;
    }

    int _requiredNum
    {
        get { return _e_requiredNum.Value; }
        set { _e_requiredNum.Value = value; }
    }

    int _achievedNum
    {
        get { return _e_achievedNum.Value; }
        set { _e_achievedNum.Value = value; }
    }

    bool _isCountDropCombo
    {
        get { return _e_isCountDropCombo.Value; }
        set { _e_isCountDropCombo.Value = value; }
    }

    bool _isAboveOK
    {
        get { return _e_isAboveOK.Value; }
        set { _e_isAboveOK.Value = value; }
    }

    bool _isReverse
    {
        get { return _e_isReverse.Value; }
        set { _e_isReverse.Value = value; }
    }

    bool _isDuringFirstDetect
    {
        get { return _e_isDuringFirstDetect.Value; }
        set { _e_isDuringFirstDetect.Value = value; }
    }

    bool _isCountFirstDetect
    {
        get { return _e_isCountFirstDetect.Value; }
        set { _e_isCountFirstDetect.Value = value; }
    }

    bool _displayHint
    {
        get { return _e_displayHint.Value; }
        set { _e_displayHint.Value = value; }
    }

    // The later flags come from the team skills' ladders (PartySkill 479-483: rungs of 1 to 5 types,
    // each paired with its own must-drop outcome), read by their names:
    // _isLast: the top rung; it passes at its number of types or more.
    // _isCheckWithMaxErased: a rung checks against the types erased, so only the rung equal to them
    // passes (else eating 5 types would pay every rung below as well).
    // _useActualErased: the elements of the gems actually erased count, not only the combo's element
    // (a gem acting as another element).
    // increaseDropChancePointAgain: every caller passes true; nothing in the tree says what it
    // changes in the condition, so it is not used.
    bool _isLast;
    bool _useActualErased;
    bool _isCheckWithMaxErased;

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
       
        // Starts a new count with the first-detect phase open; _eatenElements is cleared in
        // _DeActivate and at round end, not here.
        _achievedNum = 0;
        _isDuringFirstDetect = true;

        if (_displayHint)
        {
            InitFaceHintEvent();
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
        
        // Clears the element list but keeps _achievedNum; the next _Activate zeroes it.
        _eatenElements.Clear();

        if (_displayHint)
        {
            RemoveFaceHintEvent();
        }
    }

    /// <summary>
    /// The max-erased branch applies only without reverse. Example with required 3: achieved 3
    /// passes, and achieved 4 passes only when _isLast. Reverse ignores _isCheckWithMaxErased: with
    /// _isAboveOK it passes while achieved &lt;= required, otherwise only on an exact match.
    /// </summary>
    public override bool IsValid()
    {
		if (_isCheckWithMaxErased && !_isReverse)
		{
			return _isLast ? _achievedNum >= _requiredNum : _achievedNum == _requiredNum;
		}
		if (_isReverse)
		{
			return _isAboveOK ? _requiredNum >= _achievedNum : _requiredNum == _achievedNum;
		}
		else
		{
			return _isAboveOK ? _achievedNum >= _requiredNum : _requiredNum == _achievedNum;
		}
    }

    void EndWholeRoundFunc()
    {
        // Resets only after a round in which the player moved; other round ends keep both the
        // count and the list.
        if (Puzzle.protectedData.haveMoved)
        {
            _achievedNum = 0;
            _isDuringFirstDetect = true;
            _eatenElements.Clear();
        }
    }

    /// <summary>
    /// The phase gate picks whether this combo counts. With _useActualErased, every eaten gem's
    /// element is checked; otherwise only the combo's element is. Example with qualifying elements
    /// {1,2,3} and a combo of element 1 whose gems are 1, 1 and 2: actual-erased mode adds 1 and 2
    /// (+2), and plain mode adds only 1.
    /// </summary>
    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool isCountAlreadyEatenElements = false;

        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
                isCountAlreadyEatenElements = true;
        }
        else if (_isCountDropCombo)
        {
            isCountAlreadyEatenElements = true;
        }

        if (isCountAlreadyEatenElements && _useActualErased && eatenGem != null)
        {
            // Stops at the first null entry, so the array may be longer than the number of gems
            // eaten.
            for (int i = 0; i < eatenGem.Length && eatenGem[i] != null; i++)
            {
                int gemElement = eatenGem[i].element;
                if (_countElements.IndexOf(gemElement) != -1 && _eatenElements.IndexOf(gemElement) == -1)
                {
                    _eatenElements.Add(gemElement);
                    _achievedNum++;
                }
            }
        }
        else if (isCountAlreadyEatenElements && _countElements.IndexOf(element) != -1 && _eatenElements.IndexOf(element) == -1)
        {
            _eatenElements.Add(element);
            _achievedNum++;
        }
    }

    #region Private

	/// <summary>
	/// Runs before new gems drop and ends the first-detect phase; combos after this point count
	/// only when _isCountDropCombo is set.
	/// </summary>
	void FirstGemMoveDownFunc()
    {
        _isDuringFirstDetect = false;
    }
    #endregion
}

/// <summary>
/// Counts combos, one per eat event, whose element qualifies and which pass the optional race
/// filter.
/// </summary>
public class SC_NumComboElementAte : SkillConditionDuringComboRound
{
    private OBDEZA.MIntParam _e_requiredNum = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_achievedNum = new OBDEZA.MIntParam();
    private OBDEZA.MIntArray _countElement;

    private OBDEZA.MBoolParam _e_isCountDropCombo = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isAboveOK = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isReverse = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_isDuringFirstDetect = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isCountFirstDetect = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_displayHint = new OBDEZA.MBoolParam(false);

    // raceIds: only combos holding a gem of one of these races count (a gem's race is its
    // RaceGemStatus, the only race a gem carries). percentageCombo / filterNegativeClear (PassiveSkill2
    // 10011): nothing in the tree says what they change in the count, so they are not used.
    public SC_NumComboElementAte(int requiredNum, bool isCountDropCombo = true, bool isAboveOK = true, bool isReverse = false, 
                                bool isCountFirstDetect = true, bool displayHint = false, int[] countElement = null,
                                bool percentageCombo = false, bool filterNegativeClear = false, int[] raceIds = null)
    {
        _raceIds = raceIds;
        _requiredNum = requiredNum;
        _isAboveOK = isAboveOK;
        _isCountDropCombo = isCountDropCombo;
        _isReverse = isReverse;
        _isCountFirstDetect = isCountFirstDetect;
        _displayHint = displayHint;
        if(countElement == null)
        {
            // Without countElement, elements 1 through 6 qualify.
            _countElement = new OBDEZA.MIntArray(new int[6] { 1, 2, 3, 4, 5, 6 });
        }
        else
        {
            _countElement = new OBDEZA.MIntArray(countElement);
        }
    }

    int _requiredNum
    {
        get { return _e_requiredNum.Value; }
        set { _e_requiredNum.Value = value; }
    }

    int _achievedNum
    {
        get { return _e_achievedNum.Value; }
        set { _e_achievedNum.Value = value; }
    }

    bool _isCountDropCombo
    {
        get { return _e_isCountDropCombo.Value; }
        set { _e_isCountDropCombo.Value = value; }
    }

    bool _isAboveOK
    {
        get { return _e_isAboveOK.Value; }
        set { _e_isAboveOK.Value = value; }
    }

    bool _isReverse
    {
        get { return _e_isReverse.Value; }
        set { _e_isReverse.Value = value; }
    }

    bool _isDuringFirstDetect
    {
        get { return _e_isDuringFirstDetect.Value; }
        set { _e_isDuringFirstDetect.Value = value; }
    }

    bool _isCountFirstDetect
    {
        get { return _e_isCountFirstDetect.Value; }
        set { _e_isCountFirstDetect.Value = value; }
    }

    bool _displayHint
    {
        get { return _e_displayHint.Value; }
        set { _e_displayHint.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;

        _achievedNum = 0;
        _isDuringFirstDetect = true;

        if(_displayHint)
        {
            InitFaceHintEvent();
        }
    }

    /// <summary>
    /// Leaves _achievedNum as it is; the next _Activate zeroes it.
    /// </summary>
    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;

        if (_displayHint)
        {
            RemoveFaceHintEvent();
        }
    }

    /// <summary>
    /// Reverse negates the whole test, which differs from SC_NumOfElementTypeAte. Example with
    /// required 3 and _isAboveOK: achieved 2 fails normally and passes in reverse, and achieved 3
    /// passes normally and fails in reverse.
    /// </summary>
    public override bool IsValid()
    {
        if (_isReverse)
        {
            return !(_isAboveOK ? _achievedNum >= _requiredNum : _requiredNum == _achievedNum);
        }
        else
        {
            return _isAboveOK ? _achievedNum >= _requiredNum : _requiredNum == _achievedNum;
        }
    }

    /// <summary>
    /// Resets at every round end, whether or not the player moved.
    /// </summary>
    void EndWholeRoundFunc()
    {
        _achievedNum = 0;
        _isDuringFirstDetect = true;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool isCountAlreadyEatenElements = false;

        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
                isCountAlreadyEatenElements = true;
        }
        else if (_isCountDropCombo)
        {
            isCountAlreadyEatenElements = true;
        }

        // Adds one per combo whatever its size; with a race filter the combo needs at least one
        // eaten gem of a listed race.
        if (isCountAlreadyEatenElements && _countElement.IndexOf(element) != -1
            && (_raceIds == null || CountRaceGems(eatenGem, _raceIds) > 0))
        {
            _achievedNum++;
        }
    }

    /// <summary>
    /// Null means no race filtering.
    /// </summary>
    int[] _raceIds;

    /// <summary>How many of the eaten gems carry a race status of one of raceIds (the array ends at its first null).</summary>
    public static int CountRaceGems(PuzzleGem[] eatenGem, int[] raceIds)
    {
        int count = 0;
        // The null check on eatenGem is part of the loop condition, so a null array ends the loop
        // before any index is read.
        for (int i = 0; eatenGem != null && i < eatenGem.Length && eatenGem[i] != null; i++)
        {
            RaceGemStatus race = eatenGem[i].GetStatus<RaceGemStatus>();
            if (race != null && System.Array.IndexOf(raceIds, race.GetRace()) != -1)
            {
                count++;
            }
        }
        return count;
    }

    void FirstGemMoveDownFunc()
    {
        _isDuringFirstDetect = false;
    }
}

/// <summary>
/// Counts eaten gems rather than combos, summed over qualifying combos within the round.
/// </summary>
public class SC_NumElementAte : SkillConditionDuringComboRound
{
    

    private OBDEZA.MIntParam _e_requiredNum = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_achievedNum = new OBDEZA.MIntParam();
    private OBDEZA.MIntArray _countElement;

    private OBDEZA.MBoolParam _e_isCountDropCombo = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isAboveOK = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isReverse = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_isDuringFirstDetect = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isCountFirstDetect = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_displayHint = new OBDEZA.MBoolParam(false);

    // raceIds: only eaten gems of one of these races (their RaceGemStatus) are counted.
    public SC_NumElementAte(int requiredNum, bool isCountDropCombo = true, bool isAboveOK = true, bool isReverse = false, 
                                bool isCountFirstDetect = true, bool displayHint = false, int[] countElement = null, int[] raceIds = null)
    {
        _raceIds = raceIds;
        _requiredNum = requiredNum;
        _isAboveOK = isAboveOK;
        _isCountDropCombo = isCountDropCombo;
        _isReverse = isReverse;
        _isCountFirstDetect = isCountFirstDetect;
        _displayHint = displayHint;
        if(countElement == null)
        {
            _countElement = new OBDEZA.MIntArray(new int[6] { 1, 2, 3, 4, 5, 6 });
        }
        else
        {
            _countElement = new OBDEZA.MIntArray(countElement);
        }
    }

    int _requiredNum
    {
        get { return _e_requiredNum.Value; }
        set { _e_requiredNum.Value = value; }
    }

    int _achievedNum
    {
        get { return _e_achievedNum.Value; }
        set { _e_achievedNum.Value = value; }
    }

    bool _isCountDropCombo
    {
        get { return _e_isCountDropCombo.Value; }
        set { _e_isCountDropCombo.Value = value; }
    }

    bool _isAboveOK
    {
        get { return _e_isAboveOK.Value; }
        set { _e_isAboveOK.Value = value; }
    }

    bool _isReverse
    {
        get { return _e_isReverse.Value; }
        set { _e_isReverse.Value = value; }
    }

    bool _isDuringFirstDetect
    {
        get { return _e_isDuringFirstDetect.Value; }
        set { _e_isDuringFirstDetect.Value = value; }
    }

    bool _isCountFirstDetect
    {
        get { return _e_isCountFirstDetect.Value; }
        set { _e_isCountFirstDetect.Value = value; }
    }

    bool _displayHint
    {
        get { return _e_displayHint.Value; }
        set { _e_displayHint.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;

        _achievedNum = 0;
        _isDuringFirstDetect = true;

        if(_displayHint)
        {
            InitFaceHintEvent();
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;

        if (_displayHint)
        {
            RemoveFaceHintEvent();
        }
    }

    public override bool IsValid()
    {
        if (_isReverse)
        {
            return !(_isAboveOK ? _achievedNum >= _requiredNum : _requiredNum == _achievedNum);
        }
        else
        {
            return _isAboveOK ? _achievedNum >= _requiredNum : _requiredNum == _achievedNum;
        }
    }

    void EndWholeRoundFunc()
    {
        _achievedNum = 0;
        _isDuringFirstDetect = true;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool isCountAlreadyEatenElements = false;

        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
                isCountAlreadyEatenElements = true;
        }
        else if (_isCountDropCombo)
        {
            isCountAlreadyEatenElements = true;
        }

        if (isCountAlreadyEatenElements && _countElement.IndexOf(element) != -1)
        {
            // Without a race filter the whole numEaten is added; with one, only the listed-race
            // gems are added. Example: a 5-gem combo holding 2 race gems adds 5 without a filter
            // and 2 with one. numEatenLv2 is not used.
            _achievedNum += _raceIds == null ? numEaten : SC_NumComboElementAte.CountRaceGems(eatenGem, _raceIds);
        }
    }

    int[] _raceIds;

    void FirstGemMoveDownFunc()
    {
        _isDuringFirstDetect = false;
    }
}

//eat _numPerCol in each column and the total column count reaches _colNum
public class SC_NumColAteGem : SkillConditionDuringComboRound
{
    /// <summary>
    /// Distinct column indices (gem xPos) in which a single combo ate at least _numPerCol gems. Its
    /// Count is compared with _colNum.
    /// </summary>
    private List<int> _columnIndices = new List<int>();

    private OBDEZA.MIntParam _e_numPerCol = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_colNum = new OBDEZA.MIntParam();
    private OBDEZA.MIntArray _countElement;
    /// <summary>
    /// Without countColIndex, columns 0 through 5 qualify.
    /// </summary>
    private OBDEZA.MIntArray _countColIndex;

    private OBDEZA.MBoolParam _e_isCountDropCombo = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isAboveOK = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isReverse = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_isDuringFirstDetect = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isCountFirstDetect = new OBDEZA.MBoolParam(false);

    private OBDEZA.MBoolParam _e_displayHint = new OBDEZA.MBoolParam(false);

    /// <summary>
    /// Unlike the other counters, isAboveOK, isCountFirstDetect and isCountDropCombo have no
    /// defaults here.
    /// </summary>
    public SC_NumColAteGem(int[] countElement, int numPerCol, int colNum, bool isAboveOK, bool isCountFirstDetect, bool isCountDropCombo, int[] countColIndex = null, bool displayHint = false,
        bool isReverse = false)
    {
        if (countElement == null)
        {
            _countElement = new OBDEZA.MIntArray(new int[6] { 1, 2, 3, 4, 5, 6 });
        }
        else
        {
            _countElement = new OBDEZA.MIntArray(countElement);
        }

        _numPerCol = numPerCol;
        _colNum = colNum;

        if (countColIndex == null)
        {
            _countColIndex = new OBDEZA.MIntArray(new int[6] { 0, 1, 2, 3, 4, 5 });
        }
        else
        {
            _countColIndex = new OBDEZA.MIntArray(countColIndex);
        }

        _isAboveOK = isAboveOK;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;

        _displayHint = displayHint;

        _isReverse = isReverse;
    }

    bool _isCountDropCombo
    {
        get { return _e_isCountDropCombo.Value; }
        set { _e_isCountDropCombo.Value = value; }
    }

    bool _isAboveOK
    {
        get { return _e_isAboveOK.Value; }
        set { _e_isAboveOK.Value = value; }
    }

    bool _isReverse
    {
        get { return _e_isReverse.Value; }
        set { _e_isReverse.Value = value; }
    }

    bool _isDuringFirstDetect
    {
        get { return _e_isDuringFirstDetect.Value; }
        set { _e_isDuringFirstDetect.Value = value; }
    }

    bool _isCountFirstDetect
    {
        get { return _e_isCountFirstDetect.Value; }
        set { _e_isCountFirstDetect.Value = value; }
    }

    bool _displayHint
    {
        get { return _e_displayHint.Value; }
        set { _e_displayHint.Value = value; }
    }

    int _numPerCol
    {
        get { return _e_numPerCol.Value; }
        set { _e_numPerCol.Value = value; }
    }

    int _colNum
    {
        get { return _e_colNum.Value; }
        set { _e_colNum.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;


        // Does not clear _columnIndices; columns recorded earlier stay until a round end or
        // deactivation after a move.
        _isDuringFirstDetect = true;

        if (_displayHint)
        {
            InitFaceHintEvent();
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;

        // Deactivation clears the recorded columns only if the player moved.
        if (Puzzle.protectedData.haveMoved)
        {
            _isDuringFirstDetect = true;
            _columnIndices.Clear();
        }

        if (_displayHint)
        {
            RemoveFaceHintEvent();
        }
    }

    public override bool IsValid()
    {
        // Example with colNum 2 and _isAboveOK: recorded columns {0,3} pass and {0} fails; reverse
        // flips the result.
        bool isValid = _isAboveOK ? _columnIndices.Count >= _colNum : _columnIndices.Count == _colNum;
        if(_isReverse)
        {
            isValid = !isValid;
        }
        
        return isValid;
    }

    /// <summary>
    /// Builds a per-column tally for this combo alone, and a column qualifies only if this one
    /// combo reaches _numPerCol there. Counts are not summed across combos. Example with numPerCol
    /// 3: a vertical 3-gem combo in column 2 records column 2, but two 2-gem combos in column 2
    /// record nothing.
    /// </summary>
    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool isCountAlreadyEatenElements = false;

        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
                isCountAlreadyEatenElements = true;
        }
        else if (_isCountDropCombo)
        {
            isCountAlreadyEatenElements = true;
        }

        if (isCountAlreadyEatenElements)
        {
            bool isConditionElement = _countElement.IndexOf(element) != -1;

            if (isConditionElement)
            {
                Dictionary<int, int> eat_Num_Table = new Dictionary<int, int>();
                // Stops at the first null entry, so only the gems actually eaten are tallied.
                for (int i = 0; i < eatenGem.Length; i++)
                {
                    if (eatenGem[i] == null)
                    {
                        break;
                    }

                    int xPos = eatenGem[i].xPos;
                    if (eat_Num_Table.ContainsKey(xPos))
                    {
                        eat_Num_Table[xPos]++;
                    }
                    else
                    {
                        eat_Num_Table.Add(xPos, 1);
                    }
                }

                // Contains keeps each column in the list once, even when later combos qualify it
                // again.
                foreach (int index in eat_Num_Table.Keys)
                {
                    if (_countColIndex.IndexOf(index) != -1 && eat_Num_Table[index] >= _numPerCol && !_columnIndices.Contains(index))
                    {
                        _columnIndices.Add(index);
                    }
                }

                eat_Num_Table.Clear();
                eat_Num_Table = null;
            }
        }
    }

    void FirstGemMoveDownFunc()
    {
        _isDuringFirstDetect = false;
    }


    void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _isDuringFirstDetect = true;
            _columnIndices.Clear();
        }
    }
}

/// <summary>
/// Passes when every player monster instance has the same mData.mAttack. An array with zero or one
/// entry passes.
/// </summary>
public class SC_SameAttack : SkillCondition
{
    private GetPlayersObj _getPlayers;
    PlayerMonsterInstance[] _availablePlayerMonsterInstance;

    public SC_SameAttack(GetPlayersObj getPlayers)
    {
        _getPlayers = getPlayers;
    }

    public override bool IsValid()
    {
        // Comparing each entry with its predecessor is enough, since equality carries down the
        // chain. Example with attacks 5, 5, 7: i = 1 matches and i = 2 returns false.
        for (int i = 1; i < _availablePlayerMonsterInstance.Length; i++)
        {
            if (_availablePlayerMonsterInstance[i].mData.mAttack != _availablePlayerMonsterInstance[i - 1].mData.mAttack)
            {
                return false;
            }
        }

        return true;
    }

    protected override void _Activate()
    {
        // The instance array is read once here, at activation, after the getter is given this
        // skill's playerMonsterInstance.
        if (_getPlayers != null)
        {
            _getPlayers.SetPlayerMonsterInstance(playerMonsterInstance);
            _availablePlayerMonsterInstance = _getPlayers.Value;
        }
        else
        {
            // Only logs; _availablePlayerMonsterInstance keeps whatever value it held before.
            Debug.LogError("[SC_SameAttack] _getPlayers must not be null");
        }

    }

    /// <summary>
    /// Nothing to undo, since _Activate subscribes to no events.
    /// </summary>
    protected override void _DeActivate()
    {
    }
}
#endregion
