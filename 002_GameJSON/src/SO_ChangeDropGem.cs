/*
 * Changes the element of gems already in the upper part of the board when a drop starts, at most
 * once per round in which the puzzle moved. Activation hooks three SkillInstance events. The
 * eat-combo handler counts eaten gems while the first-detect flag is set, and the start-drop
 * handler rewrites gems above a y threshold and then clears the flag. The end-of-round handler
 * re-arms the flag and resets the counters when the puzzle moved. The number of rewritten gems has
 * a cap that can be unlimited (-1) or, in accumulating mode, grow with each repeat activation.
 */
using UnityEngine;
using OBDEZA;

public class SO_ChangeDropGem : SkillOutcome
{
    PlayerMonsterInstance _playerMonsterInstance;

    MIntParam _e_nOfEatenElement = new MIntParam();
    int _nOfEatenElement
    {
        get { return _e_nOfEatenElement.Value; }
        set { _e_nOfEatenElement.Value = value; }
    }

    MIntParam _e_changeToLv2 = new MIntParam();
    bool _changeToLv2
    {
        get { return _e_changeToLv2.Value != 0; }
        set { _e_changeToLv2.Value = value ? 1 : 0; }
    }
    /// <summary>
    /// Per-round cap on rewritten gems. The unlimited case (-1) is tested through
    /// _orgMaxDropAmount, not this field.
    /// </summary>
    int _maxDropAmount;
    int _currentDroppedAmount;
    bool _accum;

    /// <summary>
    /// Cap recorded at first activation and restored on deactivation. Each accumulating
    /// re-activation adds this amount again, so a cap of 3 becomes 6, then 9.
    /// </summary>
    int _orgMaxDropAmount;

    private int[] _toElementArray;
    private int _toRace;

    public SO_ChangeDropGem(int toElement, bool changeToLv2 = false, int maxDropAmount = -1, bool accum = false, int toRace = 0)
    {
        _toElementArray = new int[] {toElement};
        _changeToLv2 = changeToLv2;
        _maxDropAmount = maxDropAmount;
        _orgMaxDropAmount = maxDropAmount;
        _currentDroppedAmount = 0;
        _accum = accum;
        _toRace = toRace;
    }

    public SO_ChangeDropGem(int[] toElementArr, bool changeToLv2 = false, int maxDropAmount = -1, bool accum = false, int toRace = 0)
    {
        _toElementArray = toElementArr;
        _changeToLv2 = changeToLv2;
        _maxDropAmount = maxDropAmount;
        _orgMaxDropAmount = maxDropAmount;
        _currentDroppedAmount = 0;
        _accum = accum;
        _toRace = toRace;
    }

    protected override void _Activate()
    {
        // A repeat activation while already active in accumulating mode only raises the cap, and
        // returning here keeps the event handlers from being added a second time.
        if (_accum && isActivated)
        {
            _maxDropAmount += _orgMaxDropAmount;
            return;
        }

        _orgMaxDropAmount = _maxDropAmount;
        _currentDroppedAmount = 0;

        _isDuringFirstDetect = true;

        _nOfEatenElement = 0;

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    protected override void _DeActivate()
    {
        _maxDropAmount = _orgMaxDropAmount;
        _currentDroppedAmount = 0;

        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    bool _isDuringFirstDetect = true;

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent,
        ref float additonalPercentToMagnitude)
    {
        // Only combos eaten before the first drop of a round are counted.
        if (_isDuringFirstDetect)
        {
            _nOfEatenElement += numEaten;
        }
    }

    void StartDropGemFunc()
    {
        if (_isDuringFirstDetect)
        {
            // With 5 vertical lines the threshold is -2.8, and each extra line raises it by one
            // puzzleWorldWidth.
            float yThreshold = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
            for (int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            {
                PuzzleGem puzzleGem = Puzzle.instance.puzzleGems[i];
                if (puzzleGem.myT.position.y > yThreshold)
                {
                    // With a cap of -1, every gem above the threshold is changed. Otherwise
                    // counting stops at _maxDropAmount, so a cap of 2 with five qualifying gems
                    // changes the first two in array order.
                    if (_orgMaxDropAmount == -1 || _currentDroppedAmount < _maxDropAmount)
                    {
                        ChangeGemElement(puzzleGem, _toElementArray, _changeToLv2);
                        _currentDroppedAmount++;
                    }
                }
            }

            // Cleared so that later drops in the same round leave gems alone until
            // EndWholeRoundFunc re-arms the flag.
            _isDuringFirstDetect = false;
        }
    }

    void EndWholeRoundFunc()
    {
        // Resets only when the puzzle moved this round, so a round without a move keeps the flag
        // cleared and the count spent.
        if (Puzzle.protectedData.haveMoved)
        {
            _currentDroppedAmount = 0;
            _isDuringFirstDetect = true;
            _nOfEatenElement = 0;
        }
    }

    void ChangeGemElement(PuzzleGem puzzleGem, int[] elementArray, bool changeToLv2)
    {
        // The int form of Random.Range excludes its upper bound, so each entry is equally likely
        // and a one-element array always yields that element. The array must not be empty, because
        // index 0 would then be out of range.
        int toElement = elementArray[UnityEngine.Random.Range(0, elementArray.Length)];


        puzzleGem.element = toElement;
        if (changeToLv2)
        {
            puzzleGem.gemLv = 2;
        }
        puzzleGem.UpdateAppearance(64);
        if (_toRace != 0)
        {
            // A nonzero race first deactivates any existing race or weaken status and removes the
            // suck-damage-bomb state, then adds the new race status.
            GemStatus status = new RaceGemStatus(_toRace);

            if (puzzleGem.HaveStatus<RaceGemStatus>())
            {
                GemStatus oldStatus = puzzleGem.GetStatus<RaceGemStatus>();
                oldStatus.DeActivate();
            }

            if (puzzleGem.HaveStatus<WeakenGemStatus>())
            {
                GemStatus oldStatus = puzzleGem.GetStatus<WeakenGemStatus>();
                oldStatus.DeActivate();
            }

            if (puzzleGem.IsSuckDamageBombGem())
            {
                puzzleGem.RemoveSuckDamageBombGem();
            }
            puzzleGem.AddStatus(status);
        }
    }
}
