/// <summary>
/// Queues extra gems of one element to drop whenever a full row of the board is cleared during a
/// round's first detection, before new gems fall. EatComboFunc marks each eaten gem's cell in an
/// eight-row, six-column grid, then scans it row by row. Each fully marked row adds _dropGemAmount
/// to the level 1 or level 2 must-drop count for _dropElement, and is cleared so it counts once.
/// FirstGemMoveDownFunc ends first detection, and EndWholeRoundFunc restarts it and clears the grid
/// after a move or a reduced enemy round. Optional SkillConditions, combined by AND or OR, decide
/// at activation whether the events are subscribed.
/// </summary>
public class MustDropGemForEveryRowErasedPS : PassiveSkill2
{
    #region Parameters

    private OBDEZA.MIntParam[] _eraseElement;
    private SkillCondition[] _sc;
    private int[] _eraseElement_tmp;
    private int _countChangesGame = 0;
    private int _countChangesGame2 = 0;
    private int _maxChangesGem = 0;
    private readonly bool _dropLv2;
    private readonly bool _countFirstDetect;
    private readonly bool _countDropCombo;
    private readonly bool _useAnd;
    private bool _activated = false;

    #endregion

    #region Encrypt Parameters

    private OBDEZA.MIntParam _e_dropElement = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_numEatCombo = new OBDEZA.MIntParam(); 
    private OBDEZA.MIntParam _e_dropGemAmount = new OBDEZA.MIntParam();

    #endregion

    #region Parameters for mode

    private bool _firstDetect = true;
    /// <summary>
    /// One flag per cell at row * 6 + column; marks from separate combos in the same row add up
    /// until all six are set.
    /// </summary>
    private bool[] _posHasGemAte = new bool[6 * 8];

    #endregion
    #region Setter and Getter

    int _dropElement
    {
        get { return _e_dropElement.Value; }
        set { _e_dropElement.Value = value; }
    }

    int _numEatCombo
    {
        get { return _e_numEatCombo.Value; }
        set { _e_numEatCombo.Value = value; }
    }

    int _dropGemAmount
    {
        get { return _e_dropGemAmount.Value; }
        set { _e_dropGemAmount.Value = value; }
    }

    #endregion

    #region Constructors

    public MustDropGemForEveryRowErasedPS(int dropElement, bool dropLv2 = false, 
        bool countFirstDetect = true, bool countDropCombo = false,
        int dropGemAmount = 1, SkillCondition[] sc = null, bool useAnd = true)
    {
        _dropElement         = dropElement;
        _dropLv2             = dropLv2;
        _isCountDropCombo    = countDropCombo;
        _isCountFirstDetect  = countFirstDetect;
        _countFirstDetect    = countFirstDetect;
        _countDropCombo      = countDropCombo;
        _dropGemAmount       = dropGemAmount;
        _sc                  = sc;
        _useAnd              = useAnd;
        // Whatever countFirstDetect and countDropCombo were, EatComboFunc therefore marks cells
        // only during first detection.
        _isCountFirstDetect  = true;
        _isCountDropCombo    = false; // ignore Drop combo;
    }

    #endregion

    /// <summary>
    /// Under AND, any failing condition returns false and an empty array returns true; under OR,
    /// the first passing condition returns true and an empty array returns false.
    /// </summary>
    public bool IsValid()
    {
        if (_useAnd)
        {
            for (int i1 = 0; i1 < _sc.Length; ++i1)
            {
                if (!_sc[i1].IsValid())
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            for (int i1 = 0; i1 < _sc.Length; ++i1)
            {
                if (_sc[i1].IsValid())
                {
                    return true;
                }
            }
            return false;
        }
    }
    #region implemented abstract members of Skill

    public override void Activate(PlayerMonsterInstance caster)
    {
        if (_sc != null)
        {    
            for (int i1 = 0; i1 < _sc.Length; ++i1)
            {
                _sc[i1].Activate(caster);
            }
            // Conditions are checked only here; if they fail, nothing is subscribed and DeActivate
            // only deactivates the conditions.
            if (!IsValid())
            {
                _activated = false;
                return;
            }
        }
        _activated = true;
        // Cleared here so a reactivation does not inherit marks from an earlier run.
        for (int i1 = 0; i1 < _posHasGemAte.Length; ++i1)
        {
            _posHasGemAte[i1] = false;
        }
        _isDuringFirstDetect = true;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (_sc != null)
        {
            for (int i1 = 0; i1 < _sc.Length; ++i1)
            {
                _sc[i1].DeActivate();
            }
        }
        if (!_activated)
        {
            return;
        }
        _activated = false;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
    }
    #endregion 
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool allow = false;
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                allow = true;
            }
        }
        else if (_isCountDropCombo)
        {    
            allow = true;
        }
        if (allow)
        {
            for (int i1 = 0; i1 < numEaten; ++i1)
            {
                // Only the first numEaten entries are read; for example, row 2, column 3 marks
                // index 15.
                _posHasGemAte[eatenGem[i1].detectedRowIndex * 6 + eatenGem[i1].colIndex] = true;
            }
        }
        if (_isDuringFirstDetect)
        {
            // drop
            int index = 0;
            bool count = true;
            int currentRow = 0;
            // Here index counts columns within the current row, and count turns false at the first
            // unmarked cell; the row is judged when index reaches 6.
            for (int i1 = 0; i1 < _posHasGemAte.Length; ++i1)
            {
                if (count && !_posHasGemAte[i1])
                {
                    count = false;
                }
                index++;
                if (index == 6)
                {
                    if (count)
                    {
                        AddMustDropNum();
                        // startJ is the row's first cell: at i1 = 17, 17 - 5 = 12, so cells 12 to
                        // 17 are cleared.
                        int startJ = i1 - (i1 % 6);
                        for (int i2 = startJ; i2 < startJ + 6; ++i2)
                        {
                            _posHasGemAte[i2] = false;
                        }
                    }
                    currentRow++;
                    index = 0;
                    count = true;
                }
            }
        }
    }
    private bool _isDuringFirstDetect;
    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;
    private void FirstGemMoveDownFunc()
    {
        _firstDetect = false;
        // Runs before new gems fall, so later cascade combos neither mark cells nor trigger the
        // scan.
        _isDuringFirstDetect = false;
    }
    
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _isDuringFirstDetect = true;
            _eraseElement_tmp = null;
            _firstDetect = true;
            _countChangesGame2 = 0;
            _numEatCombo = 0;
            for (int i1 = 0; i1 < _posHasGemAte.Length; ++i1)
            {
                _posHasGemAte[i1] = false;
            }
        }
    }

    private void AddMustDropNum()
    {
        for (int i1 = 0; i1 < _dropGemAmount; ++i1)
        {
            // _dropElement indexes the must-drop arrays directly and must be within their bounds.
            if (_dropLv2)
            {
                Puzzle.protectedData.mustDropNumOfLv2[_dropElement]++;
            }
            else
            {
                Puzzle.protectedData.mustDropNumOfLv1[_dropElement]++;
            }
        }
    }
}
