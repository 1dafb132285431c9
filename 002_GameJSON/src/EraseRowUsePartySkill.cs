/*
 * Fires skill outcomes once enough gems of chosen elements are cleared in a chosen board row.
 * Three events share the counters: startDropGem marks the end of the first detect phase, each
 * eaten combo adds gems to per-row counts, and the end of a round clears them when gems were
 * moved. Whether combos are counted in the first detect phase, after drops, or both is set in the
 * constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

public class EraseRowUsePartySkill : PartySkill
{
    MIntParam _e_numPerLine = new MIntParam();
    MIntParam[] _eraseElement;
    MIntParam[] _eraseRow;
    bool _isDuringFirstDetect = true;
    bool _isHaveSameGroupID;
    bool _isAmend1stBottomGem = true;
    /// <summary>
    /// Counts combos cleared before gems start dropping.
    /// </summary>
    readonly bool _isCountFirstDetect;
    /// <summary>
    /// Counts combos cleared after gems start dropping.
    /// </summary>
    readonly bool _isCountDropCombo;
    /// <summary>
    /// When true the row counts are cleared after every matching combo, so one combo must fill a
    /// row alone; when false they add up over the round.
    /// </summary>
    readonly bool _countSameElementInRow;
    bool useSkillOutCome;
    /// <summary>
    /// Without this flag useSkillOutCome lets the outcomes fire at most once per round.
    /// </summary>
    bool _canUseSkillOutComesMultipleTimes;
    SkillOutcome[] _skillOutComes;
    PlayerMonsterInstance _playerMonsterInstance;

    List<int> _rowIndices = new List<int>();
    Dictionary<int, int> _rowCount = new Dictionary<int, int>();

    public EraseRowUsePartySkill(int[] eraseElement, int[] eraseRow, SkillOutcome[] skillOutComes = null, int numPerLine = 6,
        bool countSameElementInRow = true,
        bool isCountFirstDetect = true, bool isCountDropCombo = false, bool canUseSkillOutComesMultipleTimes = false)
    {
        _canUseSkillOutComesMultipleTimes = canUseSkillOutComesMultipleTimes;
        if (eraseElement == null || eraseElement.Length == 0)
        {
            // Empty or missing inputs default to elements 1 to 6 and rows 0 to 7.
            eraseElement = new int[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new MIntParam[eraseElement.Length];
        for (int i = 0; i < eraseElement.Length; i++)
        {
            _eraseElement[i] = new MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
        if (eraseRow == null || eraseRow.Length == 0)
        {
            eraseRow = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
        }
        _eraseRow = new MIntParam[eraseRow.Length];
        for (int i = 0; i < eraseRow.Length; i++)
        {
            _eraseRow[i] = new MIntParam();
            _eraseRow[i].Value = eraseRow[i];
        }
        _skillOutComes = skillOutComes;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        _countSameElementInRow = countSameElementInRow;
    }
    int _numPerLine
    {
        get { return _e_numPerLine.Value; }
        set { _e_numPerLine.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;

        _isDuringFirstDetect = true;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool isCountCombo = false;
        // The phase decides whether this combo counts toward rows at all.
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                isCountCombo = true;
            }
        }
        else
        {
            if (_isCountDropCombo)
            {
                isCountCombo = true;
            }
        }
        if (isCountCombo)
        {
            bool isFitElement = false;
            for (int i = 0; i < _eraseElement.Length; i++)
            {
                if (element == _eraseElement[i].Value)
                {
                    isFitElement = true;
                    break;
                }
            }
            if (isFitElement)
            {
                string logStr = string.Empty;
                string lastPosStr = string.Empty;
                string posBeforeAte = string.Empty;
                for (int i = 0; i < eatenGem.Length; i++)
                {
                    // Counting stops at the first null entry of eatenGem.
                    if (eatenGem[i] == null)
                        break;
                    // Rows are taken from the position before the gem was eaten, six gems per row;
                    // position 14 gives row 2.
                    int rowIndex = eatenGem[i].posBeforeAte / 6;
                    logStr += eatenGem[i].pos + "  ";
                    lastPosStr += eatenGem[i].lastPos + "  ";
                    posBeforeAte += eatenGem[i].posBeforeAte + "  ";
                    for (int j = 0; j < _eraseElement.Length; j++)
                    {
                        // A gem adds one to its row for each list entry its element equals, so a
                        // repeated element counts the gem more than once.
                        if (eatenGem[i].element == _eraseElement[j].Value)
                        {
                            if (_rowCount.ContainsKey(rowIndex))
                            {
                                _rowCount[rowIndex]++;
                            }
                            else
                            {
                                _rowCount.Add(rowIndex, 1);
                            }
                        }
                    }
                }
                foreach (int key in _rowCount.Keys)
                {
                    // A row qualifies once its count reaches _numPerLine, 6 by default.
                    if (_rowCount[key] >= _numPerLine)
                    {
                        if (!_rowIndices.Contains(key))
                            _rowIndices.Add(key);
                    }
                }
                for (int i = 0; i < _eraseRow.Length; i++)
                {
                    // On boards with more than 5 vertical lines configured rows are shifted:
                    // values 5 and up drop by 5, lower ones rise by 3, so 5 becomes 0 and 2
                    // becomes 5.
                    int rowIndex = Puzzle.vertLineCount > 5 ? (_eraseRow[i].Value >= 5 ? _eraseRow[i].Value - 5 : _eraseRow[i].Value + 3) : _eraseRow[i].Value;
                    if (_rowIndices.Contains(rowIndex))
                    {
                        if (!useSkillOutCome || _canUseSkillOutComesMultipleTimes)
                        {
                            if (_skillOutComes != null && _skillOutComes.Length > 0)
                            {
                                foreach (var skill in _skillOutComes)
                                {
                                    skill.Activate(null, _playerMonsterInstance, false);
                                }
                            }
                        }
                        // The first qualifying configured row ends the check for this combo.
                        useSkillOutCome = true;
                        break;
                    }
                }
                if (_countSameElementInRow)
                {
                    _rowIndices.Clear();
                    _rowCount.Clear();
                }
            }
        }
    }

    void EndWholeRoundFunc()
    {
        // PuzzleSpecialSkill会仅仅多转换颜色，不会移动宝石
        // haveMoved为false是UpdateDetectTimer调用导致的，不会重置　useSkillOutCome　等数据
        if (Puzzle.protectedData.haveMoved)
        {
            // Reset for the next round: phase back to first detect, outcome flag and counters
            // cleared, outcomes deactivated.
            _isDuringFirstDetect = true;
            useSkillOutCome = false;
            _rowCount.Clear();
            _rowIndices.Clear();
            if (_skillOutComes != null && _skillOutComes.Length > 0)
            {
                foreach (var skill in _skillOutComes)
                {
                    skill.DeActivate();
                }
            }
        }
    }

    void StartDropGemFunc()
    {
        _isDuringFirstDetect = false;
    }

    bool IsGemIndexValid(int index)
    {
        // Valid positions run from 0 up to, but not including, Puzzle.numOfPuzzleGem.
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        // Swaps element and level of two gems through temporaries, then refreshes both so the
        // board shows the swap.
        int tempElement = puzzleGem1.element;
        int tempLv = puzzleGem1.gemLv;

        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;

        puzzleGem2.element = tempElement;
        puzzleGem2.gemLv = tempLv;

        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }
}
