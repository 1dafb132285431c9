/*
 * Queues extra gem drops whenever an erased combo covers enough cells of one board row. Activate
 * subscribes three handlers. The combo handler counts eaten gems per row and increments the
 * must-drop counters in Puzzle.protectedData for the target element. The before-new-gems-fall
 * handler ends the first-detection phase, and the end-of-round handler reopens that phase after a
 * move. The two constructor flags choose whether first-detection combos, later cascade combos, or
 * both are counted.
 */
using System.Collections.Generic;
using UnityEngine;

public class EraseRowAmendDropGemPS_V2 : PassiveSkill2
{
    // Int Variables
    OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_numPerLine = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_dropElement = new OBDEZA.MIntParam();

    OBDEZA.MIntParam[] _eraseElement;

    public static List<PuzzleGem>[] _dropGemsList;

    // Bool Variables
    public static bool[] _isDropGem = new bool[48];
    bool _isHaveSameGroupID;
    /// <summary>
    /// True until new gems start falling; combos seen before then count as first detection, later
    /// ones as cascade drops.
    /// </summary>
    bool _isDuringFirstDetect = true;
    /// <summary>
    /// Set to 1 only when another skill of the same group exists and this caster is the leader;
    /// otherwise 0.
    /// </summary>
    int _gemAmendIndex;
    PlayerMonsterInstance _playerMonsterInstance;
    readonly bool _isCountFirstDetect;
    readonly bool _isCountDropCombo;
    List<int> _columnIndices = new List<int>();
    bool _toLv2;
    int _toRace;
    /// <summary>
    /// Per-row eaten counts for the most recent counted combo, keyed by position divided by six.
    /// </summary>
    Dictionary<int, int> rowEatenCount;

    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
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

    public EraseRowAmendDropGemPS_V2(int id, int[] eraseElement, int toElement, int numPerLine = 3, bool isCountFirstDetect = true,  bool isCountDropCombo = false, bool toLv2 = false, int race = 0)
    {
        _id = id;
        // A null or empty erase list makes combos of elements 1 through 6 count.
        if (eraseElement == null || eraseElement.Length == 0)
            eraseElement = new int[] {
                1, 2, 3, 4, 5, 6
            };
        _eraseElement = new OBDEZA.MIntParam[eraseElement.Length];
        for (int e = 0; e < _eraseElement.Length; e++)
        {
            _eraseElement[e] = new OBDEZA.MIntParam();
            _eraseElement[e].Value = eraseElement[e];
        }
        _toElement = toElement;
        _numPerLine = numPerLine;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
        groupId = GroupId.EraseLinearAmendDropGemPS;
        _toLv2 = toLv2;
        _toRace = race;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _gemAmendIndex = 0;
        _playerMonsterInstance = caster;
        if (isHaveSameGroupId(_playerMonsterInstance, this))
        {
            _isHaveSameGroupID = true;
            if (_playerMonsterInstance == Labyrinth.playerLeader)
            {
                _gemAmendIndex = 1;
            }
        }

        // When the helper's skill has this id and the leader's skill id is in this list, every
        // erase element is overwritten with 7, so only combos of element 7 count afterwards.
        int[] skillArray = new int[] { 1318 };
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.skillId == _id &&
            Labyrinth.leaderPassiveSkill != null && skillArray.Contains(Labyrinth.leaderPassiveSkill.skillId))
        {
            for (int i = 0; i < _eraseElement.Length; i++)
            {
                _eraseElement[i] = new OBDEZA.MIntParam();
                _eraseElement[i].Value = 7;
            }
        }

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool _isCountDrop = false;
        // First-detection combos count only with _isCountFirstDetect, and cascade combos only with
        // _isCountDropCombo.
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                _isCountDrop = true;
            }
        }
        else
        {
            if (_isCountDropCombo)
            {
                _isCountDrop = true;
            }
        }
        if (_isCountDrop)
        {
            // Only combos whose element is in the erase list go on to the row count.
            bool _isCount = false;
            for (int i = 0; i < _eraseElement.Length; i++)
            {
                if (element == _eraseElement[i].Value)
                {
                    _isCount = true;
                    break;
                }
            }
            if (_isCount)
            {
                // A new dictionary for each combo keeps counts from carrying over between combos.
                rowEatenCount = new Dictionary<int, int>();

                for (int p = 0; p < numEaten; p++)
                {
                    // Positions are grouped in blocks of six by integer division, so positions 0–5
                    // share key 0 and 6–11 share key 1.
                    if (!rowEatenCount.ContainsKey(eatenGem[p].posBeforeAte / 6))
                    {
                        rowEatenCount.Add(eatenGem[p].posBeforeAte / 6, 0);
                    }
                    rowEatenCount[eatenGem[p].posBeforeAte / 6]++;
                }

                // Each row reaching _numPerLine queues one drop; with the default 3, a combo
                // eating 4 gems in one row and 2 in another adds one drop.
                foreach(var key in rowEatenCount.Keys)
                {
                    if (rowEatenCount[key] >= _numPerLine)
                    {
                        if(_toRace != 0)
                        {
                            // Race counters are indexed by element plus race times 7; element 2
                            // with race 3 increments entry 23.
                            int target = _toElement + _toRace * 7;
                            if (_toLv2)
                                Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[target]++;
                            else
                                Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[target]++;
                        }
                        else
                        {
                            if(_toLv2)
                                Puzzle.protectedData.mustDropNumOfLv2[_toElement]++;
                            else
                                Puzzle.protectedData.mustDropNumOfLv1[_toElement]++;
                        }
                        
                    }   
                }
            }
        }
    }

    void EventCalledBeforeNewGemMoveDownFunc()
    {
        _isDuringFirstDetect = false;
    }

    void EndWholeRoundFunc()
    {
        // First detection is re-armed only if the player actually moved, so a round without a move
        // keeps treating combos as cascade drops.
        if (Puzzle.protectedData.haveMoved)
            _isDuringFirstDetect = true;
    }
}
