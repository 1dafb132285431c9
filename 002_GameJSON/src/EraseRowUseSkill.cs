/*
 * Fires its outcomes at most once per round when enough gems of the chosen elements are cleared
 * from one of the chosen board rows. EatComboFunc counts cleared gems per row, either during the
 * first match check or during drop combos depending on two flags. StartDropGemFunc marks the
 * switch from the first check to drops. EndWholeRoundFunc resets the counts and the fired flag
 * after a round in which the player moved, and DeActivate unsubscribes and deactivates every
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBDEZA;
using Random = UnityEngine.Random;

/// <summary>
/// Enough erased gems of the valid elements in one of the chosen rows trigger the activation of the skill
/// </summary>
public class EraseRowUseSkill : PassiveSkill2
{
    MIntParam _e_id = new MIntParam();
    MIntParam _e_numPerLine = new MIntParam();
    MIntParam[] _eraseElement;
    MIntParam[] _eraseRow;
    /// <summary>
    /// True from round start until StartDropGemFunc runs, which tells first matches apart from drop
    /// combos.
    /// </summary>
    bool _isDuringFirstDetect = true;
    bool _isHaveSameGroupID = false;
    bool _isAmend1stBottomGem = true;

    int _id { get { return _e_id.Value; } set { _e_id.Value = value; } }
    int _numPerLine { get { return _e_numPerLine.Value; } set { _e_numPerLine.Value = value; } }
    PlayerMonsterInstance _playerMonsterInstance = null;

    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;
    private readonly bool _countSameElementInRow;

    /// <summary>
    /// Set once the row check succeeds, so the outcomes fire at most once until the round is reset.
    /// </summary>
    private bool useSkillOutCome = false;
    /// <summary>
    /// Rows that reached the threshold; these and the keys of _rowCount are board rows computed as
    /// posBeforeAte / 6.
    /// </summary>
    List<int> _rowIndices = new List<int>();
    Dictionary<int, int> _rowCount = new Dictionary<int, int>();
    SkillOutcome[] _skillOutComes;

    public EraseRowUseSkill(int id, int[] eraseElement, int[] eraseRow, SkillOutcome[] skillOutComes = null, int numPerLine = 6, bool countSameElementInRow = true, bool isCountFirstDetect = true, bool isCountDropCombo = false)
    {
        _id = id;
        // With no element list all elements 1 to 6 count; with no row list rows 0 to 4 are used.
        if (eraseElement == null || eraseElement.Length == 0)
        {
            eraseElement = new[] {1, 2, 3, 4, 5, 6};
        }
        _eraseElement = new MIntParam[eraseElement.Length];
        for (int i = 0; i < _eraseElement.Length; i++)
        {
            _eraseElement[i] = new MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }

        if (eraseRow == null || eraseRow.Length == 0)
        {
            eraseRow = new[] { 0, 1, 2, 3, 4 };
        }
        _eraseRow = new MIntParam[eraseRow.Length];
        for (int i = 0; i < _eraseRow.Length; i++)
        {
            _eraseRow[i] = new MIntParam();
            _eraseRow[i].Value = eraseRow[i];
        }

        _skillOutComes = skillOutComes;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        _countSameElementInRow = countSameElementInRow;
        // The group id lets Activate find other skills of the same group on the caster.
        this.groupId = PassiveSkill2.GroupId.EraseLinearAmendDropGemPS;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _playerMonsterInstance = caster;
        // Records when another skill of this group is on the caster; if the caster is the leader,
        // _isAmend1stBottomGem is also cleared.
        if (isHaveSameGroupId(this._playerMonsterInstance, this))
        {
            _isHaveSameGroupID = true;
            if (this._playerMonsterInstance == Labyrinth.playerLeader)
            {
                _isAmend1stBottomGem = false;
            }
        }

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        // Each activation starts in the first-check phase.
        _isDuringFirstDetect = true;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
        // All outcomes are deactivated and every counter and flag is reset, so a later Activate
        // starts from zero.
        if (_skillOutComes != null && _skillOutComes.Length > 0)
        {
            foreach (var skillOutCome in _skillOutComes)
            {
                skillOutCome.DeActivate();
            }
        }
        this.useSkillOutCome = false;
        _isDuringFirstDetect = true;
        _rowCount.Clear();
        _rowIndices.Clear();
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // isCount becomes true only when the current phase is enabled by _isCountFirstDetect or
        // _isCountDropCombo.
        bool isCount = false;
        //首落时
        if (_isDuringFirstDetect == true)
        {
            if (_isCountFirstDetect == true)
            {
                isCount = true;
            }
        }
        else //掉落时
        {
            if (_isCountDropCombo == true)
            {
                isCount = true;
            }
        }

        //统计
        if (isCount == true)
        {
            bool isValidElement = false;
            //判断消除元素是否是有效元素
            for (int i = 0; i < _eraseElement.Length; i++)
            {
                if (element == _eraseElement[i].Value)
                {
                    isValidElement = true;
                    break;
                }
            }

            // 有效元素的统计
            if (isValidElement == true)
            {
                string posText = string.Empty;
                string lastPosText = string.Empty;
                string posBeforeAteText = string.Empty;
                for (int i = 0; i < eatenGem.Length; i++)
                {
                    //该索引列表执行到空对象时意味着后续索引都是为空的，所以退出循环
                    if (eatenGem[i] == null)
                    {
                        break;
                    }
                    // Rows are six gems wide here, so a gem that was at position 14 before it was
                    // eaten counts for row 2.
                    int rowIndex = eatenGem[i].posBeforeAte / 6;

                    posText += eatenGem[i].pos + "  ";
                    lastPosText += eatenGem[i].lastPos + "  ";
                    posBeforeAteText += eatenGem[i].posBeforeAte + "  ";


                    // A gem adds one for each matching entry in the element list, so an element
                    // listed twice counts twice.
                    for (int j = 0; j < _eraseElement.Length; j++)
                    {
                        if (eatenGem[i].element == _eraseElement[j].Value)
                        {
                            if (_rowCount.ContainsKey(rowIndex))
                            {
                                _rowCount[rowIndex]++;
                            }
                            else
                                _rowCount.Add(rowIndex, 1);
                        }
                    }
                }

                foreach (var rowIndex in _rowCount.Keys)
                {
                    //技能生效阈值判断
                    if (_rowCount[rowIndex] >= _numPerLine)
                    {
                        // Each row is added once, even if it passes the threshold in several
                        // combos.
                        if (!_rowIndices.Contains(rowIndex))
                        {
                            _rowIndices.Add(rowIndex);
                        }
                    }
                }

                //计算行数的偏移值
                int vertLineOffset = Puzzle.vertLineCount - 5;
                // Configured rows are shifted by the number of rows beyond five, so on a 6-row
                // board configured row 0 matches board row 1 and row 4 matches the last row.
                for (int i = 0; i < _eraseRow.Length; i++)
                {
                    //是否满足设置要求
                    if (_rowIndices.Contains(_eraseRow[i].Value + vertLineOffset))
                    {
                        // Every outcome gets a null condition and the stored caster; the flag is
                        // set even when there are no outcomes, and the first matching row ends the
                        // check.
                        if (this.useSkillOutCome == false && _skillOutComes != null && _skillOutComes.Length > 0)
                        { 
                            foreach (var skillOutCome in _skillOutComes){
                                skillOutCome.Activate(null, _playerMonsterInstance, false);
                            }
                        }
                        this.useSkillOutCome = true;
                        break;
                    }
                }

                // When set, counts start over for each combo, so a single combo must reach the
                // threshold in a row; otherwise counts add up over the round.
                if (_countSameElementInRow == true)
                {
                    _rowIndices.Clear();
                    _rowCount.Clear();
                }
            }
        }
    }

    void EndWholeRoundFunc()
    {
        //一轮落珠只能触发一次技能
        if (Puzzle.protectedData.haveMoved)
        {
            // The reset happens only after a round with a move, so a round without one keeps its
            // counts and fired flag.
            _isDuringFirstDetect = true;
            this.useSkillOutCome = false;
            _rowCount.Clear();
            _rowIndices.Clear();
        }
    }

    /// <summary>
    /// 标识进入掉落逻辑
    /// </summary>
    void StartDropGemFunc()
    {
        _isDuringFirstDetect = false;
    }

    /// <summary>
    /// Checks an index against the total number of gems on the board.
    /// </summary>
    bool IsGemIndexValid(int index)
    {
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    /// <summary>
    /// Swaps element and level between two gems, then refreshes both so the board shows the swap.
    /// </summary>
    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        int tempElement = puzzleGem1.element;
        int tempGemLv = puzzleGem1.gemLv;
        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;
        puzzleGem2.element = tempElement;
        puzzleGem2.gemLv = tempGemLv;
        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }
}
