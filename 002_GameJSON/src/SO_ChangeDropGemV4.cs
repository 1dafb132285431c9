/*
 * Turns combos cleared on the board into queued gem drops by raising must-drop counters in
 * Puzzle.protectedData, a fixed group of gems per counted combo, up to a cap. _Activate resolves
 * placeholder element codes and subscribes four SkillInstance events. EatComboFunc tallies
 * qualifying combos, and the first eventCalledBeforeNewGemMoveDown call after a move start
 * converts that tally into drops. StartMoveGemEvent clears the tally, and EndWholeRoundFunc also
 * resets the cap counter after a round with a real move. _DeActivate removes the same four
 * handlers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SO_ChangeDropGemV4 : SkillOutcome {

	private PlayerMonsterInstance _playerMonsterInstance;
    OBDEZA.MIntParam _e_counter = new OBDEZA.MIntParam();
    /// <summary>
    /// Each counter and flag is stored in an OBDEZA.MIntParam and read back through a property. The
    /// bool properties store 1 or 0 and treat any nonzero value as true.
    /// </summary>
    int _counter { get { return _e_counter.Value; } set { _e_counter.Value = value; } }

    OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam();
    int _toElement { get { return _e_toElement.Value; } set { _e_toElement.Value = value; } }

    OBDEZA.MIntParam _e_numDropPerGroup = new OBDEZA.MIntParam();
    int _numDropPerGroup { get { return _e_numDropPerGroup.Value; } set { _e_numDropPerGroup.Value = value; } }

    OBDEZA.MIntParam _e_maxDropCount = new OBDEZA.MIntParam();
    int _maxDropCount { get { return _e_maxDropCount.Value; } set { _e_maxDropCount.Value = value; } }

    OBDEZA.MIntParam _e_specifiedElement = new OBDEZA.MIntParam();
    /// <summary>
    /// Element filter for tallied combos. Null counts combos of every element; otherwise only
    /// listed elements count. A first entry of -2 is expanded in _Activate.
    /// </summary>
    int[] _specifiedElementArray;

    OBDEZA.MIntParam _e_numEatenThisRound = new OBDEZA.MIntParam();
    int _numEatenThisRound { get { return _e_numEatenThisRound.Value; } set { _e_numEatenThisRound.Value = value; } }

    OBDEZA.MIntParam _e_toRace = new OBDEZA.MIntParam();
    int _toRace { get { return _e_toRace.Value; } set { _e_toRace.Value = value; } }

    OBDEZA.MIntParam _e_duringFirstDetect = new OBDEZA.MIntParam(0);
    /// <summary>
    /// True from a move start until the first move-down callback. With _firstDetectOnly set, only
    /// combos seen in that window are tallied.
    /// </summary>
    bool _duringFirstDetect { get { return _e_duringFirstDetect.Value == 0 ? false : true; } set { _e_duringFirstDetect.Value = value ? 1 : 0; } }

    OBDEZA.MIntParam _e_nOfEatenElement = new OBDEZA.MIntParam();
    int _nOfEatenElement { get { return _e_nOfEatenElement.Value; } set { _e_nOfEatenElement.Value = value; } }

    OBDEZA.MIntParam _e_changeToLv2 = new OBDEZA.MIntParam();
    bool _changeToLv2 { get { return _e_changeToLv2.Value == 0 ? false : true; } set { _e_changeToLv2.Value = value ? 1 : 0; } }

    OBDEZA.MIntParam _e_firstDetectOnly = new OBDEZA.MIntParam();
    bool _firstDetectOnly { get { return _e_firstDetectOnly.Value == 0 ? false : true; } set { _e_firstDetectOnly.Value = value ? 1 : 0; } }

    /// <summary>
    /// A specifiedElement of -1 means no filter; any other value becomes a one-entry filter.
    /// _counter starts at 0 and counts up toward _maxDropCount.
    /// </summary>
    public SO_ChangeDropGemV4(int toElement, int numDropPerGroup, int maxDropCount, int specifiedElement, bool changeToLv2 = false, bool firstDetectOnly = false, int toRace = 0) {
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

        _toRace = toRace;
    }
    /// <summary>
    /// The array reference is stored as passed, so null also means no filter.
    /// </summary>
    public SO_ChangeDropGemV4(int toElement, int numDropPerGroup, int maxDropCount, int[] specifiedElementArray = null, bool changeToLv2 = false, bool firstDetectOnly=false, int toRace = 0) 
    {
		_specifiedElementArray = specifiedElementArray;

        _toElement = toElement;
        _changeToLv2 = changeToLv2;
        _numDropPerGroup = numDropPerGroup;
        _maxDropCount = maxDropCount;
        _counter = 0;
        _firstDetectOnly = firstDetectOnly;

        _toRace = toRace;
    }

    protected override void _Activate() {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;
        _counter = 0;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startMoveGemEvent += StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;

        // Placeholder targets: 0 takes the caster's element when a caster exists, and -3 takes the
        // player leader's element. -2 is kept and resolved per gem at drop time.
        if (_toElement == 0 && _caster!=null) {
            _toElement = _caster.mData.mElement;
        }
        if (_toElement == -3) {
            _toElement = Labyrinth.playerLeader.mData.mElement;
        }

		// A filter starting with -2 is replaced by 6 plus each distinct element of the level's
		// player monsters. For example, monsters of elements 2, 2 and 4 give {6, 2, 4}, and any
		// later entries of the original array are discarded.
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
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {

        // A combo event adds at most one to the tally whatever numEaten is, so three combos of a
        // listed element count as 3.
        if (_duringFirstDetect || !_firstDetectOnly) {
            if (_specifiedElementArray != null) {
                if (Array.IndexOf(_specifiedElementArray, element) != -1) {
                    _numEatenThisRound++;
                }
            }
            else if (_specifiedElementArray == null) {
                _numEatenThisRound++;
            }
        }

    }

    /// <summary>
    /// Only the first call after a move start acts, because it clears _duringFirstDetect. Tallies
    /// made after that call are zeroed by the next reset without becoming drops.
    /// </summary>
    private void _functionCalledWhenEndEachGemMoveDown() {
        if (_duringFirstDetect == false)
            return;
        _duringFirstDetect = false;

        // Each tallied combo queues _numDropPerGroup gems, stopping as soon as _counter reaches
        // the cap; a cap of 0 or less queues nothing. Example: tally 3, group 2, cap 5 queues 2,
        // then 2, then 1 gem before returning.
        while (_numEatenThisRound > 0 && _counter < _maxDropCount && _maxDropCount > 0) {
            _numEatenThisRound--;

            for (int j = 0; j < _numDropPerGroup; j++) {
                int to = _toElement;

                if (to == -2) {
                    // Unity's integer Random.Range excludes its max, so -2 yields an element from
                    // 1 to 5, picked separately for each gem.
                    to = UnityEngine.Random.Range(1, 6);
                }

                _counter++;
                if (_toRace == 0) {
                    if (_changeToLv2)
                        Puzzle.protectedData.mustDropNumOfLv2[to]++;
                    else
                        Puzzle.protectedData.mustDropNumOfLv1[to]++;
                } else {
                    // Race gems use a combined index. For example, element 3 with race 2
                    // increments slot 3 + 2*7 = 17.
                    int typeWithRace = to + _toRace * 7;
                    if (_changeToLv2)
                        Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[typeWithRace]++;
                    else
                        Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[typeWithRace]++;
                }

                if (_counter >= _maxDropCount) {
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Removes every handler added in _Activate so this outcome stops reacting once deactivated.
    /// </summary>
    protected override void _DeActivate() {
        _counter = 0;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startMoveGemEvent -= StartMoveGemEvent;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;        
        SkillInstance.eventCalledBeforeNewGemMoveDown -= _functionCalledWhenEndEachGemMoveDown;
    }
    /// <summary>
    /// Resets the tally and reopens the detection window at each move start but leaves _counter
    /// alone, so the cap spans the whole round.
    /// </summary>
    private void StartMoveGemEvent() {
        _numEatenThisRound = 0;
        _duringFirstDetect = true;
    }

    /// <summary>
    /// Only a round in which the player actually moved resets the cap counter. Otherwise drops
    /// already queued keep counting toward it.
    /// </summary>
    private void EndWholeRoundFunc() {
        if (Puzzle.protectedData.haveMoved) {
            _numEatenThisRound = 0;
            _duringFirstDetect = true;
            _counter = 0;
        }

    }
}
