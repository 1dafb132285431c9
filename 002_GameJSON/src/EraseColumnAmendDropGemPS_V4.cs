/*
 * Passive skill that, when a combo of a chosen element erases at least a set number of gems in one
 * column, rewrites that column's drop gems to the element of the party monster whose _team equals
 * the column index. Activate sets _dropNum, the number of gems per column, from _idDropNum; when
 * it is 0 or the optional SkillCondition is not valid, the handlers do nothing. EatComboFunc
 * records columns, EventCalledBeforeNewGemMoveDownFunc raises per-element must-drop counts,
 * StartDropGemFunc swaps or overwrites drop gems, and EndWholeRoundFunc clears round state. The
 * static drop lists and flags are shared by this class's instances.
 */
using System.Collections.Generic;
using System.Linq;

public class EraseColumnAmendDropGemPS_V4 : PassiveSkill2
{
    private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_numPerLine = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam[] _eraseElement;
    /// <summary>
    /// Per-element lists for elements 1–6 of drop gems still free to donate their element; slot 0
    /// stays null.
    /// </summary>
    public static List<PuzzleGem>[] _dropGemsList;
    /// <summary>
    /// Per-gem flag by board index, set for gems above the drop line; its fixed 48 slots bound
    /// Puzzle.numOfPuzzleGem.
    /// </summary>
    public static bool[] _isDropGem = new bool[48];
    private bool _isHaveSameGroupID = false;
    /// <summary>
    /// True until the drop starts, so earlier combos count as first detect and later ones as drop
    /// combos.
    /// </summary>
    private bool _isDuringFirstDetect = true;
    private bool _isAmend1stBottomGem = true;
    /// <summary>
    /// Columns, by xPos, that met the per-column erase count this round; each appears once.
    /// </summary>
    private List<int> _columnIndices = new List<int>();
    private PlayerMonsterInstance _playerMonsterInstance;
    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;
    /// <summary>
    /// Gems to rewrite per qualifying column; 0 turns off every handler of this instance.
    /// </summary>
    private int _dropNum;
    private SkillCondition _skillCondition;
    /// <summary>
    /// Extra row offset added to each pass's pick; Activate sets it to 0.
    /// </summary>
    private int _dropGemStartColumnIndex;

    /// <summary>
    /// Gem count per column for each skill id, used alone or summed when both leader and helper
    /// carry a listed skill.
    /// </summary>
    private Dictionary<int, int> _idDropNum = new Dictionary<int, int>
    {
            {1260, 2},
            {1261, 2},
            {1271, 1},
            {1282, 1},
    };

    public EraseColumnAmendDropGemPS_V4(int id, int[] eraseElement, int numPerLine = 4, bool isCountFirstDetect = true,
                                        bool isCountDropCombo = false, SkillCondition skillConditon = null)
    {
        _skillCondition = skillConditon;
        _id = id;
        if (eraseElement == null || eraseElement.Length == 0) {
            eraseElement = new int[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new OBDEZA.MIntParam[eraseElement.Length];
        for (int i = 0; i < _eraseElement.Length; i++) {
            _eraseElement[i] = new OBDEZA.MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;

        groupId = GroupId.EraseLinearAmendDropGemPS;
    }

    private int _id { set { _e_id.Value = value; } get { return _e_id.Value; } }
    private int _numPerLine { set { _e_numPerLine.Value = value; } get { return _e_numPerLine.Value; } }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _dropNum = 0;
        _dropGemStartColumnIndex = 0;

        // For example, with leader skill 1260 and helper skill 1271 the leader's instance gets 2 +
        // 1 = 3, and any other caster keeps 0, so only one instance acts.
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.leaderPassiveSkill != null && _idDropNum.ContainsKey(Labyrinth.helperPassiveSkill.skillId) && _idDropNum.ContainsKey(Labyrinth.leaderPassiveSkill.skillId))
        {
            if (caster == Labyrinth.playerLeader)
            {
                _dropNum = _idDropNum[Labyrinth.helperPassiveSkill.skillId] + _idDropNum[Labyrinth.leaderPassiveSkill.skillId];
            }
        } else
        {
            // Otherwise this skill's own count applies; _id must be a key of _idDropNum or this
            // lookup throws.
            _dropNum = _idDropNum[_id];
        }

        if (_skillCondition != null) {
            _skillCondition.Activate(caster);
        }

        _playerMonsterInstance = caster;
        int[] RAINBOW_GEM_SKILIDS = { 691, 692, 693, 694, 695, 907, 908, 909, 910, 911, 912, 913, 914, 915, 1131, 1132, 1133, 1134, 1135};
        // If either skill id is in this list, _dropNum becomes 0, overriding the counts above.
        if ((Labyrinth.helperPassiveSkill != null && RAINBOW_GEM_SKILIDS.Contains(Labyrinth.helperPassiveSkill.skillId)) ||
            (Labyrinth.leaderPassiveSkill != null && RAINBOW_GEM_SKILIDS.Contains(Labyrinth.leaderPassiveSkill.skillId))) {
            _dropNum = 0;
        }

        int[] RAINBOW_GEM_SKILIDS2 = { 1318 };
        // The same happens when the helper runs this skill and the leader's skill id is 1318.
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.skillId == _id &&
            Labyrinth.leaderPassiveSkill != null && RAINBOW_GEM_SKILIDS2.Contains(Labyrinth.leaderPassiveSkill.skillId))
        {
            _dropNum = 0;
        }

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    public static void SetDropGemsList()
    {
        // Builds the lists only once; later calls reuse them until ResetDropGemsList nulls the
        // array.
        if (_dropGemsList == null) {
            _dropGemsList = new List<PuzzleGem>[7];
            for (int i = 1; i < _dropGemsList.Length; i++) {
                _dropGemsList[i] = new List<PuzzleGem>();
            }
            // Gems whose world y is above this line count as drop gems; with 5 rows the line is at
            // y = -2.8, and each extra row raises it by one gem width.
            float y = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
            for (int i = 0; i < Puzzle.numOfPuzzleGem; i++) {
                PuzzleGem gem = Puzzle.instance.puzzleGems[i];
                if (gem.myT.position.y > y) {
                    // Gems above the line must have element 1–6, the only slots that hold a list.
                    _dropGemsList[gem.element].Add(gem);
                    _isDropGem[i] = true;
                }
                gem = null;
            }
        }
    }

    public static void ResetDropGemsList()
    {
        if (_dropGemsList != null) {
            for (int i = 1; i < _dropGemsList.Length; i++) {
                if (_dropGemsList[i] != null) {
                    _dropGemsList[i].Clear();
                }
            }
            _dropGemsList = null;
            // A fresh flag array, so the next SetDropGemsList starts with no gem marked.
            _isDropGem = new bool[48];
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem,
                              ref float percent, ref float additonalPercentToMagnitude)
    {
        // Every handler checks the same gate; the round's end still resets the round state when the
        // condition has failed.
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }

        // First-detect combos count only when _isCountFirstDetect is set, and combos after the
        // drop starts only when _isCountDropCombo is set.
        bool canCount = false;
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect) {
                canCount = true;    
            }
        }
        else
        {
            if (_isCountDropCombo) {
                canCount = true;
            }
        }
        if (canCount) {
            bool isRightElement = false;
            for (int i = 0; i < _eraseElement.Length; i++)
            {
                if (element == _eraseElement[i].Value) {
                    isRightElement = true;
                    break;
                }
            }
            if (isRightElement)
            {
                Dictionary<int, int> columnErasedGemNum = new Dictionary<int, int>();
                for (int i = 0; i < eatenGem.Length; i++)
                {                 // 記算每一个column有被消掉的珠珠數
                    var gem = eatenGem[i];
                    // The eaten-gem array is read only up to its first null entry.
                    if (gem == null) {
                        break;
                    }
                    var xPos = gem.xPos;
                    if (columnErasedGemNum.ContainsKey(xPos))
                    {
                        columnErasedGemNum[xPos] += 1;
                    } else
                    {
                        columnErasedGemNum.Add(xPos, 1);
                    }
                }
                foreach (var key in columnErasedGemNum.Keys)
                {              // 計算被消掉珠珠數量符合期望的column
                    // With _numPerLine 4, eaten gems at xPos 2, 2, 2, 2, 3 add column 2 but not
                    // column 3.
                    if (columnErasedGemNum[key] >= _numPerLine) {
                        if (!_columnIndices.Contains(key)) {
                            _columnIndices.Add(key);
                        }
                    }
                }
                columnErasedGemNum.Clear();
                columnErasedGemNum = null;
            }
        }
    }

    private void EventCalledBeforeNewGemMoveDownFunc()
    {
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }

        if (_isDuringFirstDetect) {
            // For each element from WATER up to but not including HEART, adds _dropNum per
            // recorded column whose team holds a monster of that element; columns [0, 3], with
            // only team 0 holding a WATER monster and _dropNum 2, add 2 to WATER.
            for (int i = Element.WATER; i < Element.HEART; i++) {
                Puzzle.protectedData.mustDropNumOfLv1[i] += _columnIndices.Count(indice => { for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++) { if (Labyrinth.LevelPlayerMonster[j] != null && Labyrinth.LevelPlayerMonster[j]._team == indice && Labyrinth.LevelPlayerMonster[j].mData.mElement == i) { return true; } } return false; }) * _dropNum;
            }
        }
    }

    private void StartDropGemFunc()
    {
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }

        // This is set only past the gate, so while the condition fails, later combos still count
        // as first detect.
        _isDuringFirstDetect = false;
        
        if (_columnIndices.Count > 0) {
            SetDropGemsList();
            // Stops only when no element 1–6 has a spare drop gem; a column whose own element list
            // is empty goes to the overwrite branch below.
            if (_dropGemsList[Element.WATER].Count == 0 && _dropGemsList[Element.FIRE].Count == 0 && _dropGemsList[Element.WOOD].Count == 0 && _dropGemsList[Element.DARK].Count == 0 && _dropGemsList[Element.LIGHT].Count == 0 && _dropGemsList[Element.HEART].Count == 0)
            {
                return;
            }

            // Pass h targets the gem 6 * h indices before the first flagged drop gem in the
            // column; with _dropNum 2 and that gem at index 40, the passes pick 40 and then 34.
            for (int h = 0; h < _dropNum; h++) { 

                for (int j = 0; j < _columnIndices.Count; j++) {            // 針對特定Columns進行補掉珠珠的修正
                    int attribute = 0;
                    // The column's element comes from the last non-null monster whose _team equals
                    // the column index; if there is none, attribute stays 0 and the column is
                    // skipped.
                    for (int k = 0; k < Labyrinth.LevelPlayerMonster.Count; k++)
                    {
                        if (Labyrinth.LevelPlayerMonster[k] != null && Labyrinth.LevelPlayerMonster[k]._team == _columnIndices[j])
                        {
                            attribute = Labyrinth.LevelPlayerMonster[k].mData.mElement;
                        }
                    }
                    if (attribute != 0 && _dropGemsList[attribute].Count > 0)
                    {
                        for (int i = 0; i < Puzzle.vertLineCount; i++)
                        {
                            // Board index is row * 6 + column; i = 0 starts at row vertLineCount -
                            // 1 and steps one row index lower until the first gem flagged as
                            // dropping.
                            var gemIndex = (Puzzle.vertLineCount - 1 - i) * 6 + _columnIndices[j];
                            if (IsGemIndexValid(gemIndex))
                            {
                                if (_isDropGem[gemIndex])
                                {
                                    // If the offset pick leaves the board, this pass skips the
                                    // column, but the scan still stops.
                                    gemIndex = gemIndex - 6 * (h + _dropGemStartColumnIndex);
                                    if (IsGemIndexValid(gemIndex))
                                    {

                                        var gemDropped = Puzzle.instance.puzzleGems[gemIndex];
                                        if (gemDropped.element != attribute)
                                        {
                                            int addNumNeed = 1;
                                            // Picks one random drop gem of the column's element;
                                            // the swap runs only if exactly one came back.
                                            PuzzleGem[] replceableGems = RandLib.Shuffle(_dropGemsList[attribute], addNumNeed, 7);
                                            if (replceableGems.Length == addNumNeed)
                                            {
                                                PuzzleGem gemRpaced = replceableGems[0];
                                                // Both gems leave their lists before the swap, and
                                                // only the donor is re-added under its new element,
                                                // so the rewritten gem cannot donate later.
                                                _dropGemsList[gemDropped.element].Remove(gemDropped);
                                                _dropGemsList[gemRpaced.element].Remove(gemRpaced);
                                                ExchangeDropGemElementAndLv(gemDropped, gemRpaced);
                                                _dropGemsList[gemRpaced.element].Add(gemRpaced);
                                                gemRpaced = null;
                                            }
                                            for (int k = 0; k < replceableGems.Length; k++)
                                            {
                                                replceableGems[k] = null;
                                            }
                                            replceableGems = null;
                                        }
                                        else
                                        {
                                            // A gem already of the wanted element is taken out of
                                            // the donor list, so no later pick can pull it away.
                                            _dropGemsList[attribute].Remove(gemDropped);
                                        }

                                        gemDropped = null;
                                    }

                                    // Each pass handles only the first drop gem found in the
                                    // column.
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else if (attribute != 0 && _dropGemsList[attribute].Count == 0 )
                    {
                        for (int i = 0; i < Puzzle.vertLineCount; i++)
                        {
                            var gemIndex = (Puzzle.vertLineCount - 1 - i) * 6 + _columnIndices[j];
                            if (IsGemIndexValid(gemIndex))
                            {
                                if (_isDropGem[gemIndex])
                                {
                                    gemIndex = gemIndex - 6 * (h + _dropGemStartColumnIndex);
                                    if (IsGemIndexValid(gemIndex))
                                    {
                                        var gemDropped = Puzzle.instance.puzzleGems[gemIndex];
                                        // One unit of the must-drop tally moves from the column's
                                        // element to the gem's old element, which matches the
                                        // element change made here.
                                        Puzzle.protectedData.mustDropNumOfLv1[gemDropped.element]++;
                                        Puzzle.protectedData.mustDropNumOfLv1[attribute]--;
                                        gemDropped.element = attribute;
                                        gemDropped.gemLv = 1;
                                        gemDropped.UpdateAppearance();
                                        gemDropped = null;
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
            // This runs once, after all passes, and only when a column qualified and some drop
            // list had gems.
            _playerMonsterInstance.UsePassiveSkill();
            _columnIndices.Clear();
        }
    }

    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved) {
            // State resets only after a round with a move, and an instance with _dropNum 0 leaves
            // the shared drop lists untouched.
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
    /// Swaps element and level only; both gems keep their board places, then redraw.
    /// </summary>
    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        int _elementTemp = puzzleGem1.element;
        int _gemLvTemp = puzzleGem1.gemLv;
        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;
        puzzleGem2.element = _elementTemp;
        puzzleGem2.gemLv = _gemLvTemp;

        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }

}
