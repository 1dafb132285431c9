/*
 * Recolours newly dropping gems to the element that the first combos of a move left least
 * represented, choosing only among elements not cleared at all. FingerUpFunc counts elements among
 * the last 30 gems, and EatComboFunc records which elements were cleared and subtracts the gems
 * eaten. BeforeGemDrop picks the target element, and StartDropGemFunc recolours gems above a
 * height threshold through ChangeGemElement. EndWholeRoundFunc clears the per-round state after a
 * real move. Because EatComboFunc writes into remainElementCount, FingerUpFunc must run before the
 * first combo.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SO_ChangeDropGem_V7 : SkillOutcome {

	private PlayerMonsterInstance _playerMonsterInstance;
	private int _maxDropAmount;
	private int _currentDroppedAmount;
	private bool _accum;
	private int _orgMaxDropAmount;
	private int[] _toElementArray;
	int _toRace;
	bool _firstDropOnly;
	bool _isDuringFirstDetect = true;
	bool _isDuringFirstDrop;
	/// <summary>
	/// Selects the priority list in BeforeGemDrop: 0 and 1 use {2, 1, 3, 4, 5}, other values use
	/// {1, ..., 6}.
	/// </summary>
	int _type = 0;
	/// <summary>
	/// These per-element tallies have size 7, so any element used as an index must lie in 0..6.
	/// </summary>
	int[] _erasedElementArray = null;
	int[] remainElementCount;
	List<int> _erasedGem = null;

	OBDEZA.MIntParam _e_changeToLv2 = new OBDEZA.MIntParam();
	bool _changeToLv2 { get { return _e_changeToLv2.Value == 0 ? false : true; } set { _e_changeToLv2.Value = value ? 1 : 0; } }

	FloatInterface _overrideMaxDropAmount;

    public SO_ChangeDropGem_V7(int toElement, bool changeToLv2 = false, int maxDropAmount = -1, bool accum = false, int toRace = 0, bool firstDropOnly = false, int type = 0) {
		_toElementArray = new int[] { toElement };

		_changeToLv2 = changeToLv2;
		_maxDropAmount = maxDropAmount;
		_orgMaxDropAmount = maxDropAmount;
		_currentDroppedAmount = 0;
		_accum = accum;
		_toRace = toRace;
		_firstDropOnly = firstDropOnly;
		_overrideMaxDropAmount = null;
		_type = type;
	}

    protected override void _Activate() {
        // A team-1 caster whose passive skill id equals that of the first level player monster
        // returns here without subscribing to any event.
        if (_caster._team == (int)e_PlayerMonster.setTeam1 && _caster.mData.mPassiveSkill.skillId == Labyrinth.LevelPlayerMonster[0].mData.mPassiveSkill.skillId) {
            return;
        }

		// An accumulating outcome that is already active only adds its base limit again.
		if (_accum && isActivated)
		{
			_maxDropAmount += _orgMaxDropAmount;
			return;
		}
		_erasedElementArray = new int[7];
		_erasedGem = new List<int>();
		_orgMaxDropAmount = _maxDropAmount;
		_currentDroppedAmount = 0;

		_isDuringFirstDetect = true;

		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.startDropGemEvent += StartDropGemFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += BeforeGemDrop;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.fingerUpEvent += FingerUpFunc;
		_isDuringFirstDrop = true;
		
    }
    protected override void _DeActivate() {
		_maxDropAmount = _orgMaxDropAmount;
		_currentDroppedAmount = 0;

        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.startDropGemEvent -= StartDropGemFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= BeforeGemDrop;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

	private void FingerUpFunc() {
		remainElementCount = new int[7];
		// Counts elements among the last 30 entries of protectedInstance.puzzleGems, then clears
		// the cleared-element tally for the new move.
		for (int i = Puzzle.protectedInstance.puzzleGems.Length - 30; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
			remainElementCount[Puzzle.protectedInstance.puzzleGems[i].element]++;
		}
		_erasedElementArray = new int[7];
	}

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        if (_isDuringFirstDetect) {
			// Each combo marks its element once in _erasedElementArray and lowers that element's
			// remaining count by the number of gems eaten.
			_erasedElementArray[element]++;
			remainElementCount[element] -= numEaten;
		}
    }

	private void BeforeGemDrop() {
		if (!_isValidDelegate.Invoke()) {
			return;
		}
		if (!_isDuringFirstDrop) {
			return;
		}

		// Stops tallying so that combos after this point do not alter the choice.
		_isDuringFirstDetect = false;

		int[] priorityArr = new int[] { 1, 2, 3, 4, 5, 6 };

		switch (_type) {
		case 0:
		case 1:
			priorityArr = new int[] { 2, 1, 3, 4, 5 };
			break;

		}
		int change_element = 0;
		int current_count = 48;
		int[] remain = new int[7];
		bool flg = false;
		// Only elements with no combo this move become candidates. If every priority element was
		// cleared, {0} makes StartDropGemFunc skip recolouring.
		for (int i = 0; i < priorityArr.Length; i++) {
			if (_erasedElementArray[priorityArr[i]] == 0) {
				remain[priorityArr[i]] = remainElementCount[priorityArr[i]];
				flg = true;
			}
		}
		if (!flg) {
			_toElementArray = new int[] { 0 };
			return;
		}

		// Scanning from the end with <= keeps the smallest remaining count and, on ties, the
		// earlier priority entry. Example with {2,1,3,4,5}, 1 and 3 cleared, and remaining 2:4,
		// 4:4, 5:6: 5 is taken first, then 4, then 2 wins the tie.
		for (int i = priorityArr.Length - 1; i >= 0; i--) {
			if (remain[priorityArr[i]] <= current_count && _erasedElementArray[priorityArr[i]] == 0) {
				current_count = remain[priorityArr[i]];
				change_element = priorityArr[i];
			}
		}


		// A minimum still at the starting ceiling of 48 also yields 0, so nothing is recoloured.
		if (current_count == 48) {
			change_element = 0;
		}
		_toElementArray = new int[] { change_element };
	}

	private void StartDropGemFunc() {
		// Returning before _isDuringFirstDrop is cleared lets BeforeGemDrop recompute the target
		// before the next drop.
		if (_toElementArray[0] == 0) {
			return;
		}
		if (_firstDropOnly && !_isDuringFirstDrop) {
			return;
		}
		_isDuringFirstDrop = false;

		if (_orgMaxDropAmount == -1 || _currentDroppedAmount < _maxDropAmount) {
			// Only gems above this y value change. The threshold rises by puzzleWorldWidth for
			// each vertical line beyond five.
			float maxHeight = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
			for (int i = Puzzle.numOfPuzzleGem - 1; i >= 0; i--) {
				PuzzleGem gem = Puzzle.instance.puzzleGems[i];
				if (gem.myT.position.y > maxHeight) {
					if (_orgMaxDropAmount == -1 || _currentDroppedAmount < _maxDropAmount) {
						ChangeGemElement(gem, _toElementArray, _changeToLv2);
						_currentDroppedAmount++;
					}
				}
			}
		}
    }

    private void EndWholeRoundFunc() {
		// After a moved round the tallies and first-drop flags reset; remainElementCount is
		// rebuilt by FingerUpFunc instead.
		if (Puzzle.protectedData.haveMoved) {
			_erasedGem = new List<int>();
			_erasedElementArray = new int[7];
			_currentDroppedAmount = 0;
			_isDuringFirstDetect = true;
			_isDuringFirstDrop = true;
		}
    }

	private void ChangeGemElement(PuzzleGem puzzleGem, int[] elementArray, bool changeToLv2) {
		SkillInstance.SetSupposeDropGemToMustDrop(puzzleGem);
		int toElement = elementArray[UnityEngine.Random.Range(0, elementArray.Length)];

		puzzleGem.element = toElement;
		// Level is always set, to 2 when requested and to 1 otherwise. There is no keep-element
		// case for 0 here, because StartDropGemFunc already skips a 0 target.
		if (changeToLv2) {
			puzzleGem.gemLv = 2;
		}
		else {
			puzzleGem.gemLv = 1;
		}
		puzzleGem.UpdateAppearance((int)(HashTagToAppearance.change));
		// Race conversion deactivates any existing race and weaken statuses and removes the
		// suck-damage bomb before adding the new race status.
		if (_toRace != 0) {
			GemStatus gs = new RaceGemStatus(_toRace);
			if (puzzleGem.HaveStatus<RaceGemStatus>()) {
				GemStatus gs_old = puzzleGem.GetStatus<RaceGemStatus>();
				gs_old.DeActivate();
			}
			if (puzzleGem.HaveStatus<WeakenGemStatus>()) {
				GemStatus gs_weaken = puzzleGem.GetStatus<WeakenGemStatus>();
				gs_weaken.DeActivate();
			}
			if (puzzleGem.IsSuckDamageBombGem()) {
				puzzleGem.RemoveSuckDamageBombGem();
			}
			puzzleGem.AddStatus(gs);
		}
	}

}
