/*
 * Marks columns next to combos of chosen elements and, as gems fall, brings gems of _toElement
 * into those columns, repeating _dropNum times. EatComboFunc turns each matching combo's gems into
 * per-column counts and keeps the columns that reach _numPerLine in _columnIndices. In the
 * first-detect phase, EventCalledBeforeNewGemMoveDownFunc raises level-1 drop quotas for the
 * elements of monsters on those columns. StartDropGemFunc then swaps or recolours gems in those
 * columns using per-element lists of board gems. These lists and _isDropGem are static, shared by
 * every instance, built by SetDropGemsList and reset at the end of a moved round.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EraseColumnAmendDropGemPS_V5 : PassiveSkill2
{
	/// <summary>
	/// Here toElement comes before id. A null or empty eraseElement means elements 1 to 6, and
	/// numPerLine is the count a column must reach within one combo.
	/// </summary>
	public EraseColumnAmendDropGemPS_V5(int toElement, int id, int[] eraseElement, int numPerLine = 2, bool isCountFirstDetect = true, bool isCountDropCombo = false, SkillCondition skillConditon = null)
    {
        _skillCondition = skillConditon;

        _id = id;
        _toElement = toElement;

        if (eraseElement == null || eraseElement.Length == 0)
        {
            eraseElement = new int[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new OBDEZA.MIntParam[eraseElement.Length];
        for (int i = 0; i < _eraseElement.Length; ++i)
        {
            _eraseElement[i] = new OBDEZA.MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }

        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;

        this.groupId = PassiveSkill2.GroupId.EraseLinearAmendDropGemPS;
	}

    private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }

    private OBDEZA.MIntParam[] _eraseElement;
    private bool _isHaveSameGroupID;
    private readonly int _toElement;

    bool _isDuringFirstDetect = true;
    bool _isAmend1stBottomGem = true;

    List<int> _columnIndices = new List<int>();
    private PlayerMonsterInstance _playerMonsterInstance;
    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;
    private int _dropNum;
    private SkillCondition _skillCondition;

    /// <summary>
    /// Per-skill-id drop amounts. Outside the paired case, Activate reads _idDropNum[_id] directly,
    /// so _id must be a key here or the lookup throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, int> _idDropNum = new Dictionary<int, int>() { { 1380, 1 }, { 1381, 1 } };

    private OBDEZA.MIntParam _e_numPerLine = new OBDEZA.MIntParam();
    private int _numPerLine
    {
        get { return _e_numPerLine.Value; }
        set { _e_numPerLine.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _dropNum = 0;
        _dropGemStartColumnIndex = 0;

        // When both slots hold listed ids, only the leader's caster gets the sum, for example 1 +
        // 1 = 2, and the other copy keeps 0. The effect then runs once at double strength.
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.leaderPassiveSkill != null
            && _idDropNum.ContainsKey(Labyrinth.helperPassiveSkill.skillId) && _idDropNum.ContainsKey(Labyrinth.leaderPassiveSkill.skillId))
        {
            if (caster == Labyrinth.playerLeader)
            {
                _dropNum = _idDropNum[Labyrinth.helperPassiveSkill.skillId] + _idDropNum[Labyrinth.leaderPassiveSkill.skillId];
            }
        }
        else
        {
            _dropNum = _idDropNum[_id];
        }

        if (_skillCondition != null)
        {
            _skillCondition.Activate(caster);
        }

        _playerMonsterInstance = caster;
        int[] blockedSkill = new int[] {
                        691, 692, 693, 694, 695,
                        907, 908, 909, 910, 911, 912, 913, 914, 915,
                        1131, 1132, 1133, 1134, 1135};
        // Either slot holding an id from this list zeroes the count. Activate is the only place
        // that sets _dropNum, so this lasts for this instance.
        if (Labyrinth.helperPassiveSkill != null && blockedSkill.Contains(Labyrinth.helperPassiveSkill.skillId) || Labyrinth.leaderPassiveSkill != null && blockedSkill.Contains(Labyrinth.leaderPassiveSkill.skillId))
        {
            _dropNum = 0;
        }

        int[] theotherBlockSkillIds = { 1318};
        // Zeroes only the helper's copy of this skill, and only when the leader holds an id from
        // this list.
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.skillId == _id && Labyrinth.leaderPassiveSkill != null && theotherBlockSkillIds.Contains(Labyrinth.leaderPassiveSkill.skillId))
        {
            _dropNum = 0;
        }

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    private void EatComboFunc(
        int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        // A drop count of 0 makes every handler do nothing, a failed condition every one but the
        // round's end.
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }

        bool isCountThisTime = false;
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                isCountThisTime = true;
            }
        }
        else
        {
            if (_isCountDropCombo)
            {
                isCountThisTime = true;
            }
        }

        if (isCountThisTime)
        {
            bool isChangeRowDirection = false;
            if (System.Array.IndexOf(_eraseElement, element) != -1)
            {
                isChangeRowDirection = true;
            }
            if (isChangeRowDirection)
            {
                Dictionary<int, int> columnPerLine = new Dictionary<int, int>();
                // Each eaten gem adds 1 to each neighbouring column within 0 to 5, and its own
                // column gets 1 only when that column has no entry yet; the scan stops at the
                // first null. A row combo on columns 1, 2 and 3 yields 0:1, 1:2, 2:2, 3:1 and 4:1,
                // so numPerLine 2 marks columns 1 and 2. A vertical three in column 2 yields 1:3,
                // 3:3 and 2:1.
                for (int j = 0; j < eatenGem.Length; ++j)
                {
                    if (eatenGem[j] == null)
                    {
                        break;
                    }

                    int curIndex = eatenGem[j].xPos;
                    if (columnPerLine.ContainsKey(curIndex))
                    {
                        if (curIndex > 0 && curIndex < 5)
                        {
                            IncreaseColumnCount(columnPerLine, curIndex + 1);
                            IncreaseColumnCount(columnPerLine, curIndex - 1);
                        }
                        else if (curIndex == 5)
                        {
                            IncreaseColumnCount(columnPerLine, curIndex - 1);
                        }
                        else if (curIndex == 0)
                        {
                            IncreaseColumnCount(columnPerLine, curIndex + 1);
                        }
                    }
                    else
                    {
                        if (curIndex > 0 && curIndex < 5)
                        {
                            IncreaseColumnCount(columnPerLine, curIndex + 1);
                            IncreaseColumnCount(columnPerLine, curIndex - 1);
                        }
                        else if (curIndex == 5)
                        {
                            IncreaseColumnCount(columnPerLine, curIndex - 1);
                        }
                        else if (curIndex == 0)
                        {
                            IncreaseColumnCount(columnPerLine, curIndex + 1);
                        }
                        columnPerLine.Add(curIndex, 1);
                    }
                }
                // Each column reaching _numPerLine is added once; marks build up across the
                // round's combos until cleared.
                foreach (int index in columnPerLine.Keys)
                {
                    if (columnPerLine[index] >= _numPerLine)
                    {
                        if (!_columnIndices.Contains(index))
                        {
                            _columnIndices.Add(index);
                        }
                    }
                }
                columnPerLine.Clear();
                columnPerLine = null;
            }
        }
    }

    private void EventCalledBeforeNewGemMoveDownFunc()
    {
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }
        // For elements 1 to 5, adds _dropNum level-1 must-drops per marked column held by a
        // monster of that element. With columns 1 and 3 both held by element-2 monsters and
        // _dropNum 1, mustDropNumOfLv1[2] rises by 2.
        if (_isDuringFirstDetect)
        {
            for (int i = 1; i < 6; ++i)
            {
                Puzzle.protectedData.mustDropNumOfLv1[i] += Enumerable.Count<int>(_columnIndices, indice =>
                {
                    for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
                    {
                        if (Labyrinth.LevelPlayerMonster[j] != null && Labyrinth.LevelPlayerMonster[j]._team == indice && Labyrinth.LevelPlayerMonster[j].mData.mElement == i)
                        {
                            return true;
                        }
                    }
                    return false;
                }) * _dropNum;
            }
        }
    }

    /// <summary>
    /// Every write in this class sets this to 0, so the row offset below reduces to repeat.
    /// </summary>
    int _dropGemStartColumnIndex = 0;

    private void StartDropGemFunc()
    {
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }

        // Reached only past the guard; from here on, later combos follow _isCountDropCombo.
        _isDuringFirstDetect = false;

        if (_columnIndices.Count > 0)
        {
            // The lists are shared, so if another instance already built them this drop, its lists
            // and flags are reused as they stand.
            SetDropGemsList();
            // When no gem above the line is listed under any element, nothing can be moved.
            if (_dropGemsList[1].Count == 0
                && _dropGemsList[2].Count == 0
                && _dropGemsList[3].Count == 0
                && _dropGemsList[4].Count == 0
                && _dropGemsList[5].Count == 0
                && _dropGemsList[6].Count == 0)
            {
                return;
            }
            // Pass r works on the gem r rows above the lowest fallen gem in each marked column.
            for (int repeat = 0; repeat < _dropNum; ++repeat)
            {
                for (int i = 0; i < _columnIndices.Count; ++i)
                {
                    int element = _toElement;

                    if (element != 0 && _dropGemsList[element].Count > 0)
                    {
                        // Scans from the bottom row up using gemIndex = row * 6 + column; with 6
                        // rows and column 2 this gives 32, then 26, then 20. The first flagged
                        // index is the lowest fallen gem; it is shifted up by repeat rows, and the
                        // scan then stops.
                        for (int j = 0; j < Puzzle.vertLineCount; ++j)
                        {
                            int gemIndex = ((Puzzle.vertLineCount - 1) - j) * 6 + _columnIndices[i];
                            if (IsGemIndexValid(gemIndex))
                            {
                                if (_isDropGem[gemIndex])
                                {
                                    gemIndex -= (6 * (repeat + _dropGemStartColumnIndex));
                                    if (IsGemIndexValid(gemIndex))
                                    {
                                        PuzzleGem curPuzzleGem = Puzzle.instance.puzzleGems[gemIndex];
                                        // A gem of another element is swapped with a random
                                        // target-element gem, and the lists are updated so the gem
                                        // now holding the target element is no longer offered. A
                                        // gem that already has the target element is just taken
                                        // out of the pool.
                                        if (curPuzzleGem.element != element)
                                        {
                                            int count = 1;
                                            PuzzleGem[] randomGem = RandLib.Shuffle(_dropGemsList[element], count, 7);
                                            if (randomGem.Length == count)
                                            {
                                                PuzzleGem puzzleGem = randomGem[0];

                                                //模拟操作
                                                _dropGemsList[curPuzzleGem.element].Remove(curPuzzleGem);
                                                _dropGemsList[puzzleGem.element].Remove(puzzleGem);
                                                ExchangeDropGemElementAndLv(curPuzzleGem, puzzleGem);
                                                _dropGemsList[puzzleGem.element].Add(puzzleGem);
                                            }
                                            for (int j2 = 0; j2 < randomGem.Length; j2++)
                                            {
                                                randomGem[j2] = null;
                                            }
                                            randomGem = null;
                                        }
                                        else
                                        {
                                            _dropGemsList[element].Remove(curPuzzleGem);
                                        }
                                        curPuzzleGem = null;
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else if (element != 0 && _dropGemsList[element].Count == 0)
                    {
                        for (int j = 0; j < Puzzle.vertLineCount; ++j)
                        {
                            int gemIndex = ((Puzzle.vertLineCount - 1) - j) * 6 + _columnIndices[i];
                            if (IsGemIndexValid(gemIndex))
                            {
                                if (_isDropGem[gemIndex])
                                {
                                    gemIndex -= (6 * (repeat + _dropGemStartColumnIndex));
                                    if (IsGemIndexValid(gemIndex))
                                    {
                                        PuzzleGem curPuzzleGem = Puzzle.instance.puzzleGems[gemIndex];
                                        Puzzle.protectedData.mustDropNumOfLv1[curPuzzleGem.element]++;
                                        Puzzle.protectedData.mustDropNumOfLv1[element]--;
                                        curPuzzleGem.element = element;
                                        curPuzzleGem.gemLv = 1;
                                        curPuzzleGem.UpdateAppearance();
                                        curPuzzleGem = null;
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // _columnIndices is cleared only when columns were marked; the shared lists stay until
            // a round-end reset.
            _playerMonsterInstance.UsePassiveSkill();
            _columnIndices.Clear();
        }
    }

    /// <summary>
    /// Static, so all instances and the static methods below work on the same flags and lists;
    /// board indices must stay below 48.
    /// </summary>
    public static bool[] _isDropGem = new bool[48];
    public static List<PuzzleGem>[] _dropGemsList;

    /// <summary>
    /// Builds only when null: every gem above the line is filed under its element and flagged by
    /// board index.
    /// </summary>
    public static void SetDropGemsList()
    {
        if (_dropGemsList == null)
        {
            _dropGemsList = new List<PuzzleGem>[7];
            for (int i = 1; i < _dropGemsList.Length; ++i)
            {
                _dropGemsList[i] = new List<PuzzleGem>();
            }
            // With 5 rows the line is at -2.8, and each extra row raises it by one
            // puzzleWorldWidth.
            float height = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
            for (int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            {
                PuzzleGem puzzleGem = Puzzle.instance.puzzleGems[i];
                if (puzzleGem.myT.position.y > height)//排除没移动过的银行珠子
                {
                    _dropGemsList[puzzleGem.element].Add(puzzleGem);
                    _isDropGem[i] = true;
                }
                puzzleGem = null;
            }
        }
    }

    public static void ResetDropGemsList()
    {
        if (_dropGemsList != null)
        {
            for (int i = 1; i < _dropGemsList.Length; ++i)
            {
                if (_dropGemsList[i] != null)
                {
                    _dropGemsList[i].Clear();
                }
            }
            _dropGemsList = null;
            _isDropGem = new bool[48];
        }
    }

    /// <summary>
    /// On a moved round, resets the phase, the marks and the shared lists. An instance with no drop
    /// count returns first and leaves the shared lists untouched.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            if (_dropNum == 0)
            {
                return;
            }
            _isDuringFirstDetect = true;
            _columnIndices.Clear();
            ResetDropGemsList();
        }
    }

    private bool IsGemIndexValid(int index)
    {
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    /// <summary>
    /// TryGetValue leaves count at 0 for a missing key, so a new column starts at 1.
    /// </summary>
    private static void IncreaseColumnCount(Dictionary<int, int> columnPerLine, int index)
    {
        int count;
        columnPerLine.TryGetValue(index, out count);
        columnPerLine[index] = count + 1;
    }

    /// <summary>
    /// Swaps only element and level; statuses stay on their gems, and both gems are redrawn.
    /// </summary>
    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        int tmp = puzzleGem1.element;
        int tmp1 = puzzleGem1.gemLv;

        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;
        puzzleGem2.element = tmp;
        puzzleGem2.gemLv = tmp1;

        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }
}
