/// <summary>
/// Queues gems of a set element to drop each time a set number of qualifying combos is reached.
/// EatComboFunc counts a combo during a round's first detection if countFirstDetect is set, or
/// afterwards if countDropCombo is set. When _numEatCombo reaches comboRequire, AddMustDropNum runs
/// _dropGemAmount times and the counter restarts at zero. FirstGemMoveDownFunc ends first
/// detection, and EndWholeRoundFunc restores it and clears the counter after the player moves or
/// the enemy round is reduced. Optional SkillConditions, combined with AND or OR, are checked once
/// at activation.
/// </summary>
public class MustDropGemForEveryXComboPS : PassiveSkill2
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
    private OBDEZA.MIntParam _e_comboRequire = new OBDEZA.MIntParam(-1);
    private OBDEZA.MIntParam _e_numEatCombo = new OBDEZA.MIntParam(); 
    private OBDEZA.MIntParam _e_dropGemAmount = new OBDEZA.MIntParam();

    #endregion

    #region Parameters for mode

    private bool _firstDetect = true;

    #endregion
    #region Setter and Getter

    int _dropElement
    {
        get { return _e_dropElement.Value; }
        set { _e_dropElement.Value = value; }
    }

    int _combo_require
    {
        get { return _e_comboRequire.Value; }
        set { _e_comboRequire.Value = value; }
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

    public MustDropGemForEveryXComboPS(int dropElement, bool dropLv2 = false, 
        bool countFirstDetect = true, bool countDropCombo = false, int comboRequire = 1, 
        int dropGemAmount = 1, SkillCondition[] sc = null, bool useAnd = true)
    {
        _dropElement         = dropElement;
        _dropLv2             = dropLv2;
        _countFirstDetect    = countFirstDetect;
        _countDropCombo      = countDropCombo;
        _combo_require       = comboRequire;
        _dropGemAmount       = dropGemAmount;
        _sc                  = sc;
        _useAnd              = useAnd;
    }
    #endregion

    /// <summary>
    /// Under AND an empty array is valid; under OR it is not.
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
            // On failure nothing is subscribed and _activated stays false, which DeActivate checks
            // before unsubscribing.
            if (!IsValid())
            {
                _activated = false;
                return;
            }
        }
        _activated = true;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        if (_eraseElement == null)
        {
            SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        }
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
        if (_eraseElement == null)
        {
            SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
        }
    }
    #endregion 
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        bool allow = false;
        // While _eraseElement is null, qualification depends on the detection phase; otherwise it
        // depends on whether the combo's element is in that list.
        if (_eraseElement == null)
        {
            if (_firstDetect)
            {
                if (_countFirstDetect)
                {
                    allow = true;
                }
            }
            else if (_countDropCombo)
            {
                allow = true;
            }
        }
        else
        {
            if (_eraseElement_tmp == null)
            {
                // The list is converted once and cached until EndWholeRoundFunc sets the cache
                // back to null.
                _eraseElement_tmp = ArrayLib.ToIntArray(_eraseElement);
            }
            if (Extensions.Contains(_eraseElement_tmp, element))
            {
                allow = true;
            }
        }
        if (allow)
        {
            _numEatCombo++;
            // With comboRequire 3 and amount 2, the third, sixth and ninth qualifying combos each
            // add two gems.
            if (_numEatCombo == _combo_require)
            {
                for (int i1 = 0; i1 < _dropGemAmount; ++i1)
                {
                    AddMustDropNum();
                }
                _numEatCombo = 0;
            }
        }
    }

    private void FirstGemMoveDownFunc()
    {
        _firstDetect = false;
    }
    
    private void EndWholeRoundFunc()
    {
        // A round without a move keeps the partial count and the current phase.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _eraseElement_tmp = null;
            _firstDetect = true;
            _countChangesGame2 = 0;
            _numEatCombo = 0;
        }
    }

    private void AddMustDropNum()
    {
        // Adds one gem per call; the caller's loop supplies the amount.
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
