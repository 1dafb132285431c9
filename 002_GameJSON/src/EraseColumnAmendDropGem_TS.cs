/*
 * Turns columns cleared by a matching element into forced drops of one target element.
 * EatComboFunc records each column where one clear of an element in _eraseElement removed at least
 * _numPerLine gems. EventCalledBeforeNewGemMoveDownFunc then raises the shared count of _toElement
 * gems that must drop. StartDropGemFunc swaps the first dropping gem in each recorded column,
 * shifted by row offsets, with a random dropping gem of _toElement. The drop lists live in static
 * members of EraseColumnAmendDropGemPS_V2, and EndWholeRoundFunc resets state after a move.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

/// <summary>
/// Erase X column, next drop specific element
/// Ex. H.P. Innate 01 & Maya's skill
/// </summary>
public class EraseColumnAmendDropGem_TS : PartySkill
{
    private MIntParam[] _eraseElement;
    private MIntParam _e_numPerLine = new MIntParam();
    private PlayerMonsterInstance _playerMonsterInstance;
    private bool _isHaveSameGroupID;

    private MIntParam _e_dropElement = new MIntParam();
    /// <summary>
    /// True from activation, or from a finished move, until gems start dropping; this lets the
    /// handlers tell the first detection of a move from later combos.
    /// </summary>
    private bool _isDuringFirstDetect = true; //intended to be a temp status when initializing board

    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;
    private List<int> _columnIndices = new List<int>();
    private MIntParam _e_nOfDropGem = new MIntParam();
    private MIntParam _e_maxNOfDropGem = new MIntParam();

    public PassiveSkill2.GroupId groupId;

    /// <summary>
    /// Counts the leader and helper passive skills with this groupId, from 0 to 2; it pushes the
    /// gem chosen in each column that many extra rows.
    /// </summary>
    private int _dropGemStartColumnIndex;

    public EraseColumnAmendDropGem_TS
      (int[] eraseElement, int toElement, int numPerLine = 4, 
      bool isCountFirstDetect = true, 
      bool isCountDropCombo = false, 
      int nOfDropGem = 1, 
      int maxNOfDropGem = 4)
    {
        // A null or empty list falls back to element codes 1 through 6.
        if (eraseElement == null || eraseElement.Length == 0)
            eraseElement = new int[] { 1, 2, 3, 4, 5, 6 };
        _eraseElement = new MIntParam[eraseElement.Length];
        for (int i = 0; i < _eraseElement.Length; i++)
        {
            _eraseElement[i] = new MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
        _toElement = toElement;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        _nOfDropGem = nOfDropGem;
        _maxNOfDropGem = maxNOfDropGem;
        // The group ID is fixed here and matched against leader and helper skills in
        // SetDropGemStartColumnIndex.
        groupId = PassiveSkill2.GroupId.EraseLinearAmendDropGemPS;
    }
    private int _numPerLine
    {
        get { return _e_numPerLine.Value; }
        set { _e_numPerLine.Value = value; }
    }
    private int _toElement
    {
        get { return _e_dropElement.Value; }
        set { _e_dropElement.Value = value; }
    }
    private int _nOfDropGem
    {
        get { return _e_nOfDropGem.Value; }
        set { _e_nOfDropGem.Value = value; }
    }
    private int _maxNOfDropGem
    {
        get { return _e_maxNOfDropGem.Value; }
        set { _e_maxNOfDropGem.Value = value; }
    }
    
    protected override void _Activate()
    {
        // The offset is recomputed on every activation, adding one for the leader's skill and one
        // for the helper's when either carries this groupId.
        _dropGemStartColumnIndex = 0;
        SetDropGemStartColumnIndex(Labyrinth.leaderPassiveSkill);
        SetDropGemStartColumnIndex(Labyrinth.helperPassiveSkill);
        _isDuringFirstDetect = true;
        _columnIndices.Clear();
        
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    public override void DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void SetDropGemStartColumnIndex(PassiveSkill2 ps)
    {
        if (ps != null)
        {
            // For a MultiPassiveSkill, only one match counts per skill, because the loop breaks on
            // the first hit.
            MultiPassiveSkill mps = ps as MultiPassiveSkill;
            if (mps != null)
            {
                var passiveSkillArray = mps._passiveSkillArray;
                for (int i = 0; i < passiveSkillArray.Length; i++)
                {
                    if (passiveSkillArray[i].groupId == groupId)
                    {
                        _dropGemStartColumnIndex++;
                        break;
                    }
                }
            }
            else
            {
                if (ps.groupId == groupId)
                    _dropGemStartColumnIndex++;
            }
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos,
        PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Combos count during the first detection only with _isCountFirstDetect, and after drops
        // begin only with _isCountDropCombo.
        bool isValid = false;
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
                isValid = true;
        }
        else
        {
            if (_isCountDropCombo)
                isValid = true;
        }
        if (isValid)
        {
            bool isElementMatch = false;
            for (int i = 0; i < _eraseElement.Length; i++)
            {
                if (element == _eraseElement[i].Value)
                {
                    isElementMatch = true;
                    break;
                }
            }
            if (isElementMatch)
            {
                Dictionary<int, int> tempByXPosDict = new Dictionary<int, int>();
                for (int i = 0; i < eatenGem.Length; i++)
                {
                    // The eaten array is read up to its first null entry.
                    if (eatenGem[i] == null)
                        break;
                    int xPos = eatenGem[i].xPos;
                    if (tempByXPosDict.ContainsKey(xPos))
                    {
                        tempByXPosDict[xPos]++;
                    }
                    else
                        tempByXPosDict.Add(xPos, 1);
                }
                // Example: with _numPerLine 4, eating four gems at x 2 and two at x 3 records
                // column 2 only; a column already recorded is not added again.
                foreach (var xPos in tempByXPosDict.Keys)
                {
                    if (tempByXPosDict[xPos] >= _numPerLine)
                    {
                        if (!_columnIndices.Contains(xPos))
                        {
                            _columnIndices.Add(xPos);
                        }
                    }
                }
                tempByXPosDict.Clear();
                tempByXPosDict = null;
            }
        }
    }

    private void EventCalledBeforeNewGemMoveDownFunc()
    {
        if (_isDuringFirstDetect)
        {
            // Sums the pending forced drops of every element, so the cap below counts drops
            // already queued for all elements.
            int totalMandatoryNum = 0;
            for (int i = 0; i < Puzzle.protectedData.mustDropNumOfLv1.Length; i++)
            {
                totalMandatoryNum += Puzzle.protectedData.mustDropNumOfLv1[i];
            }
            // Example: 2 columns, _nOfDropGem 1, _maxNOfDropGem 4 and 7 forced drops already
            // queued give 2 + 7 > 8, so only 8 - 7 = 1 more is added; none when already above the cap.
            if (_columnIndices.Count > 0 && _nOfDropGem * _columnIndices.Count + totalMandatoryNum > _maxNOfDropGem * _columnIndices.Count)
            {
                Puzzle.protectedData.mustDropNumOfLv1[_toElement] += Mathf.Max(0, _maxNOfDropGem * _columnIndices.Count - totalMandatoryNum);
            }
            else
            {
                // Below the cap, each recorded column adds _nOfDropGem drops; with no columns this
                // adds zero.
                Puzzle.protectedData.mustDropNumOfLv1[_toElement] += _columnIndices.Count * _nOfDropGem;
            }
        }
    }
    
    private void StartDropGemFunc()
    {
        // From here on, EatComboFunc treats combos as drop combos.
        _isDuringFirstDetect = false;
        if (_columnIndices.Count > 0)
        {
            EraseColumnAmendDropGemPS_V2.SetDropGemsList();
            // Without any dropping gem of _toElement to swap from, no swap is made and the
            // recorded columns are kept.
            if (EraseColumnAmendDropGemPS_V2._dropGemsList[_toElement].Count == 0)
                return;
            for (int iter = 0; iter < _nOfDropGem; iter++)
            {
                for (int i = 0; i < _columnIndices.Count; i++)
                {
                    for (int y = 0; y < Puzzle.vertLineCount; y++)
                    {
                        // A gem's index is its row times 6 plus its column, so y 0 starts on the
                        // last row and each step moves one row toward row 0.
                        int index = (Puzzle.vertLineCount - 1 - y) * 6 + _columnIndices[i];
                        // An index off the board ends the scan of this column.
                        if (IsGemIndexValid(index))
                        {
                            if (EraseColumnAmendDropGemPS_V2._isDropGem[index])
                            {
                                // Moves 6 indices, one row, for each iteration and for each leader
                                // or helper skill of this group. For example, iteration 1 with
                                // offset 1 shifts two rows, from index 30 to 18.
                                index = index - 6 * (iter + _dropGemStartColumnIndex);
                                if (IsGemIndexValid(index))
                                {
                                    PuzzleGem puzzleGem = Puzzle.instance.puzzleGems[index];
                                    // A gem already of _toElement is only removed from that list,
                                    // so it cannot later be picked as a swap source.
                                    if (puzzleGem.element != _toElement)
                                    {
                                        //exchange elements
                                        int swapNum = 1;
                                        PuzzleGem[] targetPuzzleGemArray = RandLib.Shuffle<PuzzleGem>(EraseColumnAmendDropGemPS_V2._dropGemsList[_toElement], swapNum);
                                        if (targetPuzzleGemArray.Length == swapNum)
                                        {
                                            PuzzleGem targetPuzzleGem = targetPuzzleGemArray[0];
                                            // Both gems leave their element lists before the swap.
                                            // The target gem, now holding the other element, is
                                            // re-added under that element, while the changed gem
                                            // is left out of the _toElement list.
                                            EraseColumnAmendDropGemPS_V2._dropGemsList[puzzleGem.element].Remove(puzzleGem);
                                            EraseColumnAmendDropGemPS_V2._dropGemsList[targetPuzzleGem.element].Remove(targetPuzzleGem);
                                            ExchangeDropGemElementAndLv(puzzleGem, targetPuzzleGem);
                                            EraseColumnAmendDropGemPS_V2._dropGemsList[targetPuzzleGem.element].Add(targetPuzzleGem);
                                            targetPuzzleGem = null;
                                        }
                                        for (int j = 0; j < targetPuzzleGemArray.Length; j++) targetPuzzleGemArray[j] = null;
                                        targetPuzzleGemArray = null;
                                    }
                                    else
                                    {
                                        EraseColumnAmendDropGemPS_V2._dropGemsList[_toElement].Remove(puzzleGem);
                                    }
                                    puzzleGem = null;
                                }
                                // Only the first dropping gem found in a column is handled per
                                // iteration.
                                break;
                            }
                        }
                        else 
                            break;
                    }
                }
            }
            // Columns are cleared once the swaps are done, so later drops need new clears to
            // record columns.
            _columnIndices.Clear();
        }
    }

    private void EndWholeRoundFunc()
    {
        // Rounds without a move leave the state and the shared drop lists as they are.
        if (Puzzle.protectedData.haveMoved)
        {
            _isDuringFirstDetect = true;
            _columnIndices.Clear();
            EraseColumnAmendDropGemPS_V2.ResetDropGemsList();
        }
    }

    private bool IsGemIndexValid(int index)
    {
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        int element1 = puzzleGem1.element;
        int gemLv1 = puzzleGem1.gemLv;
        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;
        puzzleGem2.element = element1;
        puzzleGem2.gemLv = gemLv1;
        // Both gems redraw after their element and level are swapped.
        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }
}
