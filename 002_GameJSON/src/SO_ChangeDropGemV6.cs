/*
 * Queues extra must-drop gems in Puzzle.protectedData for combos cleared on the board, drawing on
 * a budget that counts down from _maxDropCount. _Activate fills the budget, resolves placeholder
 * element codes and subscribes four SkillInstance events. EatComboFunc tallies qualifying combos,
 * and every eventCalledBeforeNewGemMoveDown call, not only the first, drains the current tally
 * into drops. StartMoveGemEvent clears the tally, and EndWholeRoundFunc refills the budget after a
 * round with a real move. _DeActivate removes the four handlers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SO_ChangeDropGemV6 : SkillOutcome {

	private PlayerMonsterInstance _playerMonsterInstance;
	/// <summary>
	/// When true (the default) and no element filter is set, EatComboFunc tallies no combos at all.
	/// </summary>
	private bool _restrictedDropOnePerElement;

    OBDEZA.MIntParam _e_counter = new OBDEZA.MIntParam();
    int _counter { get { return _e_counter.Value; } set { _e_counter.Value = value; } }

    OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam();
    int _toElement { get { return _e_toElement.Value; } set { _e_toElement.Value = value; } }

    OBDEZA.MIntParam _e_numDropPerGroup = new OBDEZA.MIntParam();
    int _numDropPerGroup { get { return _e_numDropPerGroup.Value; } set { _e_numDropPerGroup.Value = value; } }

    OBDEZA.MIntParam _e_maxDropCount = new OBDEZA.MIntParam();
    int _maxDropCount { get { return _e_maxDropCount.Value; } set { _e_maxDropCount.Value = value; } }

    OBDEZA.MIntParam _e_specifiedElement = new OBDEZA.MIntParam();
    /// <summary>
    /// Element filter. Null means unfiltered, subject to _restrictedDropOnePerElement and skipping
    /// element 6; otherwise only listed elements are tallied.
    /// </summary>
    int[] _specifiedElementArray;

    OBDEZA.MIntParam _e_numEatenThisRound = new OBDEZA.MIntParam();
    int _numEatenThisRound { get { return _e_numEatenThisRound.Value; } set { _e_numEatenThisRound.Value = value; } }

    OBDEZA.MIntParam _e_toRace = new OBDEZA.MIntParam();
    int _toRace { get { return _e_toRace.Value; } set { _e_toRace.Value = value; } }

    OBDEZA.MIntParam _e_duringFirstDetect = new OBDEZA.MIntParam(0);
    bool _duringFirstDetect { get { return _e_duringFirstDetect.Value == 0 ? false : true; } set { _e_duringFirstDetect.Value = value ? 1 : 0; } }

    OBDEZA.MIntParam _e_nOfEatenElement = new OBDEZA.MIntParam();
    int _nOfEatenElement { get { return _e_nOfEatenElement.Value; } set { _e_nOfEatenElement.Value = value; } }

    OBDEZA.MIntParam _e_changeToLv2 = new OBDEZA.MIntParam();
    bool _changeToLv2 { get { return _e_changeToLv2.Value == 0 ? false : true; } set { _e_changeToLv2.Value = value ? 1 : 0; } }

    OBDEZA.MIntParam _e_firstDetectOnly = new OBDEZA.MIntParam();
    bool _firstDetectOnly { get { return _e_firstDetectOnly.Value == 0 ? false : true; } set { _e_firstDetectOnly.Value = value ? 1 : 0; } }

    /// <summary>
    /// A specifiedElement of -1 means no filter; any other value becomes a one-entry filter.
    /// </summary>
    public SO_ChangeDropGemV6(int toElement, int numDropPerGroup, int maxDropCount, int specifiedElement, bool changeToLv2 = false, bool firstDetectOnly = false, bool restrictedDropOnePerElement = true, int toRace = 0) {
		if (specifiedElement != -1) {
            _specifiedElementArray = new int[] { specifiedElement };
		}
		else {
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
    /// <summary>
    /// The array reference is stored as passed, so null also means no filter.
    /// </summary>
    public SO_ChangeDropGemV6(int toElement, int numDropPerGroup, int maxDropCount, int[] specifiedElementArray = null, bool changeToLv2 = false, bool firstDetectOnly=false, bool restrictedDropOnePerElement = true, int toRace = 0) 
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

    protected override void _Activate() {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;
		// Here _counter is a remaining budget that counts down, starting full.
		_counter = _maxDropCount;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startMoveGemEvent += StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;

        // Placeholder targets: 0 becomes the caster's element when a caster exists, and -3 becomes
        // the player leader's element. -2 stays and is resolved per gem.
        if (_toElement == 0 && _caster!=null) {
            _toElement = _caster.mData.mElement;
        }
        if (_toElement == -3) {
            _toElement = Labyrinth.playerLeader.mData.mElement;
        }

		// A leading -2 is replaced by 6 plus each distinct element among the level's player
		// monsters. For example, elements 1, 3 and 3 give {6, 1, 3}.
		if (_specifiedElementArray != null && _specifiedElementArray.Length > 0 && _specifiedElementArray [0] == -2) {
			List<int> l = new List<int> ();
			l.Add (6);
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
				if (!l.Contains (Labyrinth.LevelPlayerMonster [i].mData.mElement)) {
					l.Add (Labyrinth.LevelPlayerMonster [i].mData.mElement);
				}
			}
			_specifiedElementArray = l.ToArray ();
		}
    }

    private void _functionCalledWhenEndEachGemMoveDown() {

		// Cleared on every call, so with _firstDetectOnly set only combos before the first
		// move-down are tallied.
		_duringFirstDetect = false;

		// With a positive cap, an exhausted budget skips conversion and the tally waits for
		// StartMoveGemEvent to clear it. A cap of 0 or less never stops drops: _counter just goes
		// negative and the test requires _maxDropCount > 0.
		if (_counter <= 0 && _maxDropCount > 0)
			return;

		while (_numEatenThisRound > 0) {
            _numEatenThisRound--;


            for (int j = 0; j < _numDropPerGroup; j++) {
                int to = _toElement;

                if (to == -2) {
                    // Integer Random.Range excludes its max, giving an element from 1 to 5 chosen
                    // separately for each gem.
                    to = UnityEngine.Random.Range(1, 6);
                }

                _counter--;
                if (_toRace == 0) {
                    if (_changeToLv2)
                        Puzzle.protectedData.mustDropNumOfLv2[to]++;
                    else
                        Puzzle.protectedData.mustDropNumOfLv1[to]++;
                } else {
                    // Combined race index. For example, element 2 with race 1 increments slot 2 +
                    // 1*7 = 9.
                    int typeWithRace = to + _toRace * 7;
                    if (_changeToLv2)
                        Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[typeWithRace]++;
                    else
                        Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[typeWithRace]++;
                }

                // Example: budget 3, tally 2, group 2 drops two gems (budget 1), then one more,
                // and returns with budget 0.
                if (_counter <= 0 && _maxDropCount > 0) {
                    return;
                }
            }
        }
    }
    protected override void _DeActivate() {
        // The budget is zeroed here, but _Activate refills it to the cap on the next activation.
        _counter = 0;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startMoveGemEvent -= StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;        
        SkillInstance.eventCalledBeforeNewGemMoveDown -= _functionCalledWhenEndEachGemMoveDown;
    }
    /// <summary>
    /// Clears the tally at each move start without touching the budget, which only
    /// EndWholeRoundFunc and _Activate refill.
    /// </summary>
    private void StartMoveGemEvent() {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {

        // Each combo adds one to the tally whatever numEaten is.
        if (_duringFirstDetect || !_firstDetectOnly) {
            if (_specifiedElementArray != null) {
                if (Array.IndexOf(_specifiedElementArray, element) != -1) {
                    _numEatenThisRound++;
                }
            }
			else if (_specifiedElementArray == null && element != 6 && !_restrictedDropOnePerElement) {
                _numEatenThisRound++;
            }
        }

    }
    /// <summary>
    /// Refills the budget only after a round in which the player moved.
    /// </summary>
    private void EndWholeRoundFunc() {
        if (Puzzle.protectedData.haveMoved) {
            _numEatenThisRound = 0;
            _duringFirstDetect = true;
            _counter = _maxDropCount;
        }
    }
}
