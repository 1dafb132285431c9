/*
 * Queues extra drops of one element when exactly the required number of gems of a specified
 * element are eaten in the first detection of a move. Starting a move, or ending a round in which
 * the puzzle moved, re-arms the count. While the count is armed, eat-combo adds the eaten gems of
 * the specified element. The event before new gems move down disarms the count and, on an exact
 * match, pushes the whole remaining quota into the puzzle's level 1 or level 2 must-drop counts.
 * The quota is filled only on activation, so once spent it stays empty until the next activation.
 */
using UnityEngine;
using OBDEZA;

public class SO_ChangeDropGemV2 : SkillOutcome
{
    PlayerMonsterInstance _playerMonsterInstance;
    /// <summary>
    /// Every setting and counter is held in an MIntParam and reached through the properties below.
    /// </summary>
    MIntParam _e_counter = new MIntParam();
    MIntParam _e_num = new MIntParam();
    MIntParam _e_toElement = new MIntParam();
    MIntParam _e_specifiedElement = new MIntParam();
    MIntParam _e_numEatenThisRound = new MIntParam();
    MIntParam _e_require_num = new MIntParam();
    MIntParam _e_duringFirstDetect = new MIntParam(0);
    MIntParam _e_nOfEatenElement = new MIntParam();
    MIntParam _e_changeToLv2 = new MIntParam();


    public SO_ChangeDropGemV2(int toElement, int num, int requireNum, int specifiedElement,
        bool changeToLv2 = false)
    {
        _require_num = requireNum;
        _specifiedElement = specifiedElement;
        _toElement = toElement;
        _changeToLv2 = changeToLv2;
        _num = num;
        // Overwritten by _Activate, which loads _num as the quota.
        _counter = 0;
    }

    int _counter
    {
        get { return _e_counter.Value; }
        set { _e_counter.Value = value; }
    }

    int _toElement
    {
        get { return _e_toElement.Value; }
        set { _e_toElement.Value = value; }
    }

    int _num
    {
        get { return _e_num.Value; }
        set { _e_num.Value = value; }
    }

    int _specifiedElement
    {
        get { return _e_specifiedElement.Value; }
        set { _e_specifiedElement.Value = value; }
    }

    int _numEatenThisRound
    {
        get { return _e_numEatenThisRound.Value; }
        set { _e_numEatenThisRound.Value = value; }
    }

    int _require_num
    {
        get { return _e_require_num.Value; }
        set { _e_require_num.Value = value; }
    }

    bool _duringFirstDetect
    {
        get { return _e_duringFirstDetect.Value != 0; }
        set { _e_duringFirstDetect.Value = value ? 1 : 0; }
    }

    int _nOfEatenElement
    {
        get { return _e_nOfEatenElement.Value; }
        set { _e_nOfEatenElement.Value = value; }
    }

    bool _changeToLv2
    {
        get { return _e_changeToLv2.Value != 0; }
        set { _e_changeToLv2.Value = value ? 1 : 0; }
    }

    protected override void _Activate()
    {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;
        
        _counter = _num;

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startMoveGemEvent += StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;
    }

    void _functionCalledWhenEndEachGemMoveDown()
    {
        _duringFirstDetect = false;

        // The match must be exact. With a requirement of 3, eating 3 queues the quota, while
        // eating 4 queues nothing. Later calls in the same move see the same count but an empty
        // quota, so nothing more is queued.
        if (_numEatenThisRound == _require_num)
        {
            // Drains the whole quota at once. A quota of 2 adds 2 to the chosen must-drop slot for
            // _toElement and leaves _counter at 0.
            while (_counter>0)
            {
                _counter--;

                if (_changeToLv2)
                {
                    Puzzle.protectedData.mustDropNumOfLv2[_toElement]++;
                }
                else
                {
                    Puzzle.protectedData.mustDropNumOfLv1[_toElement]++;
                }
                
            }
        }
        
        
    }

    protected override void _DeActivate()
    {
        _counter = 0;

        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startMoveGemEvent -= StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        SkillInstance.eventCalledBeforeNewGemMoveDown -= _functionCalledWhenEndEachGemMoveDown;
    }

    void StartMoveGemEvent()
    {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent,
        ref float additonalPercentToMagnitude)
    {
        
        // Counts only combos of the specified element seen before the first move-down call,
        // summing the gems eaten rather than the combos.
        if (_duringFirstDetect&&element==_specifiedElement)
        {
            _numEatenThisRound += numEaten;
        }
    }

    void EndWholeRoundFunc()
    {
        // Re-arms only after a round in which the puzzle moved.
        if (Puzzle.protectedData.haveMoved)
        {
            _numEatenThisRound = 0;
            _duringFirstDetect = true;
        }
        
    }
}
