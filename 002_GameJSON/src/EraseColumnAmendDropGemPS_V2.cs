/*
 * Passive skill that watches combos of chosen elements and, when one erases at least a set number
 * of gems in a column, rewrites the drop so that column receives a gem of the target element.
 * EatComboFunc records the qualifying columns, EventCalledBeforeNewGemMoveDownFunc raises the
 * must-drop count for the target element, StartDropGemFunc swaps element and level between drop
 * gems, and EndWholeRoundFunc clears the round state. The static drop lists and flags are shared
 * by every instance of this class and are built once per round on first use.
 */
using System.Collections.Generic;
using System.Linq;
public class EraseColumnAmendDropGemPS_V2 : PassiveSkill2
{
    /// <summary>
    /// Element values whose combos can qualify a column; stored in MIntParam like the other
    /// numbers.
    /// </summary>
    private OBDEZA.MIntParam[] _eraseElement;
    private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_numPerLine = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_dropElement = new OBDEZA.MIntParam();
    /// <summary>
    /// Indexed by element 1–6, with slot 0 left null; each list holds the drop gems of that element
    /// still free to donate their element.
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
    /// <summary>
    /// Row offset applied to the picked gem: 1 for the leader's copy when another skill of the same
    /// group is present, otherwise 0.
    /// </summary>
    private int _gemAmendIndex = 0;
    /// <summary>
    /// Columns, by xPos, that met the per-column erase count this round; each appears once.
    /// </summary>
    private List<int> _columnIndices = new List<int>();
    private PlayerMonsterInstance _playerMonsterInstance;
    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;
    private int _toRace;

    public EraseColumnAmendDropGemPS_V2(int id, int[] eraseElement, int toElement, int numPerLine = 4, bool isCountFirstDetect = true,
                                        bool isCountDropCombo = false, int race = 0)
    {
        _id = id;
        if (eraseElement == null || eraseElement.Length == 0) {
            // A missing or empty list means every element from 1 to 6 qualifies.
            eraseElement = new int[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new OBDEZA.MIntParam[eraseElement.Length];
        for (int i = 0; i < _eraseElement.Length; i++) {
            _eraseElement[i] = new OBDEZA.MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
        _toElement = toElement;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;

        groupId = GroupId.EraseLinearAmendDropGemPS;
        _toRace = race;
    }

    private int _id { set { _e_id.Value = value; } get { return _e_id.Value; } }
    private int _numPerLine { set { _e_numPerLine.Value = value; } get { return _e_numPerLine.Value; } }
    private int _toElement { set { _e_dropElement.Value = value; } get { return _e_dropElement.Value; } }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _gemAmendIndex = 0;
        _playerMonsterInstance = caster;
        if (isHaveSameGroupId(_playerMonsterInstance, this)) {
            _isHaveSameGroupID = true;
            if (_playerMonsterInstance == Labyrinth.playerLeader) {
                // With two skills of this group active, the leader's copy targets the gem 6
                // indices away in the same column from the one a non-leader copy picks, so the two
                // do not rewrite the same gem.
                _gemAmendIndex = 1;
            }
        }
        // When the helper runs this same skill and the leader's skill id is in this list, every
        // erase element becomes 7, so only combos of element 7 can qualify a column.
        int[] RAINBOW_GEM_SKILIDS = { 1318 };
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.skillId == _id &&
            Labyrinth.leaderPassiveSkill != null && RAINBOW_GEM_SKILIDS.Contains(Labyrinth.leaderPassiveSkill.skillId)) {
            for (int i = 0; i < _eraseElement.Length; i++) {
                _eraseElement[i] = new OBDEZA.MIntParam();
                _eraseElement[i].Value = 7;
            }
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
            // Gems whose world y is above this line count as drop gems; with 5 rows the line sits
            // at y = -2.8, and each extra row raises it by one gem width.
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
        // First-detect combos count only when _isCountFirstDetect is set, and combos after the
        // drop starts only when _isCountDropCombo is set.
        bool canCount = false;
        if (_isDuringFirstDetect) {
            if (_isCountFirstDetect) {
                canCount = true;
            }
        } else {
            if (_isCountDropCombo) {
                canCount = true;
            }
        }
        if (canCount) {
            bool isRightElement = false;
            for (int i = 0; i < _eraseElement.Length; i++) {
                if (element == _eraseElement[i].Value) {
                    isRightElement = true;
                    break;
                }
            }
            if (isRightElement) {
                Dictionary<int, int> columnErasedGemNum = new Dictionary<int, int>();
                for (int i = 0; i < eatenGem.Length; i++) {                 // 記算每一个column有被消掉的珠珠數
                    var gem = eatenGem[i];
                    // The eaten-gem array is read only up to its first null entry.
                    if (gem == null) {
                        break;
                    }
                    var xPos = gem.xPos;
                    if (columnErasedGemNum.ContainsKey(xPos)) {
                        columnErasedGemNum[xPos] += 1;
                    } else {
                        columnErasedGemNum.Add(xPos, 1);
                    }
                }
                foreach (var key in columnErasedGemNum.Keys) {              // 計算被消掉珠珠數量符合期望的column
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
        if (_isDuringFirstDetect) {
            // Each qualifying column adds one gem of the target element to the must-drop count,
            // and only during the first detect.
            Puzzle.protectedData.mustDropNumOfLv1[_toElement] += _columnIndices.Count;
        }
    }

    private void StartDropGemFunc()
    {
        // From here until the round ends, combos count as drop combos.
        _isDuringFirstDetect = false;
        
        if (_columnIndices.Count > 0) {
            SetDropGemsList();
            // With no target-element gem among the drop gems there is nothing to swap in, so no
            // column is rewritten.
            if (_dropGemsList[_toElement].Count == 0) {
                return;
            }
            _playerMonsterInstance.UsePassiveSkill();
            for (int j = 0; j < _columnIndices.Count; j++) {            // 針對特定Columns進行補掉珠珠的修正
                for (int i = 0; i < Puzzle.vertLineCount; i++) {
                    // Board index is row * 6 + column; i = 0 starts at row vertLineCount - 1, and
                    // each step moves one row index lower until the first gem flagged as dropping.
                    var gemIndex = (Puzzle.vertLineCount - 1 - i) * 6 + _columnIndices[j];
                    if (IsGemIndexValid(gemIndex)) {
                        if (_isDropGem[gemIndex]) {
                            // If the offset pick leaves the board, the column is skipped, but the
                            // scan still stops.
                            gemIndex = gemIndex - 6 * _gemAmendIndex;
                            if (IsGemIndexValid(gemIndex)) {
                                var gemDropped = Puzzle.instance.puzzleGems[gemIndex];
                                if (gemDropped.element != _toElement) {
                                    int addNumNeed = 1;
                                    // Picks one random drop gem of the target element; the swap
                                    // runs only if exactly one came back.
                                    PuzzleGem[] replceableGems = RandLib.Shuffle(_dropGemsList[_toElement], addNumNeed, 7);
                                    if (replceableGems.Length == addNumNeed) {
                                        PuzzleGem gemRpaced = replceableGems[0];
                                        // Both gems leave their lists before the swap, and only
                                        // the donor is re-added under its new element, so the
                                        // rewritten gem cannot be picked as a donor later.
                                        _dropGemsList[gemDropped.element].Remove(gemDropped);
                                        _dropGemsList[gemRpaced.element].Remove(gemRpaced);
                                        ExchangeDropGemElementAndLv(gemDropped, gemRpaced);
                                        _dropGemsList[gemRpaced.element].Add(gemRpaced);
                                        gemRpaced = null;
                                    }
                                    for (int k = 0; k < replceableGems.Length; k++) {
                                        replceableGems[k] = null;
                                    }
                                    replceableGems = null;
                                } else {
                                    // A gem already of the target element is taken out of the
                                    // donor list, so another column cannot pull it away.
                                    _dropGemsList[_toElement].Remove(gemDropped);
                                }
                                // The race status is added whether or not a swap happened.
                                if (_toRace != Race.NONE) {
                                    GemStatus gs = new RaceGemStatus(_toRace);
                                    gemDropped.AddStatus(gs);
                                }
                                gemDropped = null;
                            }
                            
                            // Only the first drop gem found in each column is handled.
                            break;
                        }
                    } else {
                        break;
                    }
                }
            }
            _columnIndices.Clear();
        }
    }

    private void EndWholeRoundFunc()
    {
        // State resets only after a round with a move; other rounds keep the recorded columns and
        // drop lists.
        if (Puzzle.protectedData.haveMoved) {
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
