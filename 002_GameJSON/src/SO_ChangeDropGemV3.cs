/*
 * Queues extra gem drops, optionally race drops, for each qualifying combo eaten during a move,
 * within a per-round cap. Activation resolves placeholder target and filter elements, subscribes
 * four SkillInstance events and resets the per-element record. EatComboFunc counts combos whose
 * element passes the filter, one per element per round unless that restriction is off. Each call
 * of the pre-move-down event turns the pending count into groups of must-drop entries in the
 * puzzle's shared data. A round in which the puzzle moved refills the cap and clears the
 * per-element record.
 */
using System;
using OBDEZA;
using UnityEngine;

public class SO_ChangeDropGemV3 : SkillOutcome
{
    /// <summary>
    /// Indexed by gem element, so element values must lie in 0..6. Marks which elements have
    /// already produced a counted combo this round.
    /// </summary>
    bool[] _elementsDropped;
    PlayerMonsterInstance _playerMonsterInstance;
    MIntParam _e_counter = new MIntParam();
    MIntParam _e_numDropPerGroup = new MIntParam();
    MIntParam _e_maxDropCount = new MIntParam();
    MIntParam _e_toElement = new MIntParam();
    MIntParam _e_specifiedElement = new MIntParam();
    MIntParam _e_numEatenThisRound = new MIntParam();
    MIntParam _e_toRace = new MIntParam();
    MIntParam _e_duringFirstDetect = new MIntParam(0);
    MIntParam _e_nOfEatenElement = new MIntParam();
    MIntParam _e_changeToLv2 = new MIntParam();
    MIntParam _e_firstDetectOnly = new MIntParam();
    /// <summary>
    /// When true, only the first counted combo of each element per round adds a group.
    /// </summary>
    bool _restrictedDropOnePerElement;

    int[] _specifiedElementArray;

    public SO_ChangeDropGemV3(int toElement, int numDropPerGroup, int maxDropCount, int specifiedElement,
        bool changeToLv2 = false, bool firstDetectOnly = false, bool restrictedDropOnePerElement=true, int toRace = 0)
    {
		// A value of -1 leaves the filter null, so any element except 6 can count.
		if(specifiedElement!=-1)
		{
			_specifiedElementArray = new int[]{ specifiedElement };
		}
		else
		{
			_specifiedElementArray = null;
		}
        _toElement = toElement;
        _changeToLv2 = changeToLv2;
        _numDropPerGroup = numDropPerGroup;
        _maxDropCount = maxDropCount;
        _counter = 0;
        _firstDetectOnly = firstDetectOnly;
        _restrictedDropOnePerElement = restrictedDropOnePerElement;
        _toRace = toRace;

    }

    public SO_ChangeDropGemV3(int toElement, int numDropPerGroup, int maxDropCount, int[] specifiedElementArray=null,
	        bool changeToLv2 = false, bool firstDetectOnly = false, bool restrictedDropOnePerElement=true, int toRace = 0)
	{
		
		_specifiedElementArray = specifiedElementArray;
		_toElement = toElement;
		_changeToLv2 = changeToLv2;
		_numDropPerGroup = numDropPerGroup;
		_maxDropCount = maxDropCount;
		_counter = 0;
		_firstDetectOnly = firstDetectOnly;
		_restrictedDropOnePerElement = restrictedDropOnePerElement;
		_toRace = toRace;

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


    int _numDropPerGroup
    {
        get { return _e_numDropPerGroup.Value; }
        set { _e_numDropPerGroup.Value = value; }
    }

    int _maxDropCount
    {
        get { return _e_maxDropCount.Value; }
        set { _e_maxDropCount.Value = value; }
    }

    int _numEatenThisRound
    {
        get { return _e_numEatenThisRound.Value; }
        set { _e_numEatenThisRound.Value = value; }
    }

    int _toRace
    {
        get { return _e_toRace.Value; }
        set { _e_toRace.Value = value; }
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

    bool _firstDetectOnly
    {
        get { return _e_firstDetectOnly.Value != 0; }
        set { _e_firstDetectOnly.Value = value ? 1 : 0; }
    }


    protected override void _Activate()
    {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;

        // Remaining drops this round. A _maxDropCount of 0 or less disables the cap, because the
        // stop checks below require it to be positive.
        _counter = _maxDropCount;

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startMoveGemEvent += StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;
        _elementsDropped = new bool[7];

        // Target placeholders are resolved once here and stored. A value of 0 takes the caster's
        // element when there is a caster, and -3 takes the player leader's element.
        if (_toElement == 0 && _caster != null)
        {
            _toElement = _caster.mData.mElement;
        }

        if (_toElement == -3)
        {
            _toElement = Labyrinth.playerLeader.mData.mElement;
        }

        // A leading -2 in the filter is replaced by a list holding 6 and each distinct element of
        // the level's player monsters. For example, monsters of elements 2, 2 and 4 give {6, 2,
        // 4}.
        if (_specifiedElementArray != null && _specifiedElementArray.Length>0&&_specifiedElementArray[0]==-2) //要生成出隊員的屬性
        {
            var intList = new System.Collections.Generic.List<int>();
            intList.Add(6);

            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (!intList.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement))
                    intList.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement);
            }

            _specifiedElementArray = intList.ToArray();
        }
    }



    void _functionCalledWhenEndEachGemMoveDown()
    {
        // Closes the first-detect window. With _firstDetectOnly set, combos after this point are
        // no longer counted.
        _duringFirstDetect = false;

        // An exhausted cap leaves pending combos unconsumed, and StartMoveGemEvent clears them on
        // the next move.
        if (_counter<=0&&_maxDropCount>0)
        {
            return;
        }

        while (_numEatenThisRound>0)
        {
            _numEatenThisRound--;
            // Each counted combo yields _numDropPerGroup drops, and each drop takes one from the
            // cap. With groups of 2, a cap of 3 and two combos, the first combo queues 2 (cap left
            // 1) and the second queues 1, then stops at cap 0.
            for (int i = 0; i < _numDropPerGroup; i++)
            {
                int toElement = _toElement;

                // A value of -2 draws a fresh element for every drop, and the int form of
                // Random.Range excludes 6, so it yields 1 to 5.
                if (toElement == -2)
                {
                    toElement = UnityEngine.Random.Range(1, 6); //5種元素
                }
                _counter--;
                
                if (_toRace == 0)
                {
                    if (_changeToLv2)
                    {
                        Puzzle.protectedData.mustDropNumOfLv2[toElement]++;
                    }
                    else
                    {
                        Puzzle.protectedData.mustDropNumOfLv1[toElement]++;
                    }
                }
                else
                {
                    // Race drops use a combined index; for example, element 3 with race 2 gives 3
                    // + 2 * 7 = 17.
                    int realElement = toElement + _toRace * 7;
                    
                    if (_changeToLv2)
                    {
                        Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[realElement]++;
                    }
                    else
                    {
                        Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[realElement]++;
                    }
                }
                if (_counter <= 0 && _maxDropCount>0)
                {
                    return;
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
        // Counting is open during the first-detect window, or for the whole move when
        // _firstDetectOnly is false. Each qualifying combo adds one, however many gems it ate.
        if (_duringFirstDetect || !_firstDetectOnly)
        {
            if (_specifiedElementArray != null)
            {
                if (!_elementsDropped[element] || !_restrictedDropOnePerElement)
                {
                    if (Array.IndexOf(_specifiedElementArray, element) != -1)
                    {
                        _numEatenThisRound++;
                        _elementsDropped[element] = true;
                    }
                }
            }
            else
            {
                // Without a filter, element 6 never counts.
                if (element != 6)
                {
                        if (!_elementsDropped[element] || !_restrictedDropOnePerElement)
                        {
                            _numEatenThisRound++;
                            _elementsDropped[element] = true;
                        }
                }
            }
        }
    }


    void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _numEatenThisRound = 0;
            _duringFirstDetect = true;
            // The per-element record is cleared and the cap refilled only after a round in which
            // the puzzle moved; otherwise both carry over.
            _elementsDropped = new bool[7];

            _counter = _maxDropCount;
        }
    }
}
