/*
 * Recolours gems lying above a height threshold when a gem drop starts, optionally setting them to
 * level 2 and giving them a race status. _Activate subscribes to SkillInstance's eat-combo,
 * start-drop and end-of-round events; for an accumulating outcome that is already active, it only
 * raises the limit. StartDropGemFunc walks the gems and applies ChangeGemElement, while
 * EndWholeRoundFunc resets the per-round count after a real move. _DeActivate restores the base
 * limit and unsubscribes.
 */
using System;
using UnityEngine;

public class SO_ChangeDropGem_V5 : SkillOutcome {

	private PlayerMonsterInstance _playerMonsterInstance;
	/// <summary>
	/// A limit of -1 means unlimited. _currentDroppedAmount counts gems recoloured since the last
	/// moved round.
	/// </summary>
	private int _maxDropAmount;
	private int _currentDroppedAmount;
	private bool _accum;
	/// <summary>
	/// Base limit, added on each stacked activation and restored by _DeActivate.
	/// </summary>
	private int _orgMaxDropAmount;
	private int[] _toElementArray;
	int _toRace;
	/// <summary>
	/// When set, only the first drop start after activation or after a moved round recolours.
	/// </summary>
	bool _firstDropOnly;
	bool _isDuringFirstDetect = true;
	bool _isDuringFirstDrop;

	OBDEZA.MIntParam _e_nOfEatenElement = new OBDEZA.MIntParam();
	int _nOfEatenElement { get { return _e_nOfEatenElement.Value; } set { _e_nOfEatenElement.Value = value; } }

    OBDEZA.MIntParam _e_changeToLv2 = new OBDEZA.MIntParam();
	bool _changeToLv2 { get { return _e_changeToLv2.Value == 0 ? false : true; } set { _e_changeToLv2.Value = value ? 1 : 0; } }

	FloatInterface _overrideMaxDropAmount;

    /// <summary>
    /// Single-element overload. A toElement of 0 leaves each gem's element as it is; see
    /// ChangeGemElement.
    /// </summary>
    public SO_ChangeDropGem_V5(int toElement, bool changeToLv2 = false, int maxDropAmount = -1, bool accum = false, int toRace = 0, bool firstDropOnly = false) {
		_toElementArray = new int[] { toElement };

		_changeToLv2 = changeToLv2;
		_maxDropAmount = maxDropAmount;
		_orgMaxDropAmount = maxDropAmount;
		_currentDroppedAmount = 0;
		_accum = accum;
		_toRace = toRace;
		_firstDropOnly = firstDropOnly;

		_overrideMaxDropAmount = null;
	}
	public SO_ChangeDropGem_V5(int[] toElementArr, bool changeToLv2 = false, int maxDropAmount = -1, bool accum = false, int toRace = 0, bool firstDropOnly = false) {
		_toElementArray = toElementArr;

		_changeToLv2 = changeToLv2;
		_maxDropAmount = maxDropAmount;
		_orgMaxDropAmount = maxDropAmount;
		_currentDroppedAmount = 0;
		_accum = accum;
		_toRace = toRace;
		_firstDropOnly = firstDropOnly;

		_overrideMaxDropAmount = null;
	}
    public SO_ChangeDropGem_V5(int[] toElementArr, bool changeToLv2 = false, FloatInterface overrideMaxDropAmount = null, bool accum = false, int toRace = 0, bool firstDropOnly = false) {
		_toElementArray = toElementArr;

		_changeToLv2 = changeToLv2;
		_maxDropAmount = 0;
		_orgMaxDropAmount = 0;
		_currentDroppedAmount = 0;
		_accum = accum;
		_toRace = toRace;
		_firstDropOnly = firstDropOnly;

		_overrideMaxDropAmount = overrideMaxDropAmount;
	}

    protected override void _Activate() {
		// Re-activating an accumulating outcome that is still active stacks its limit instead of
		// subscribing again. For example, a limit of 3 activated twice allows 6 until _DeActivate
		// restores 3.
		if (_accum && isActivated)
		{
			_maxDropAmount += _orgMaxDropAmount;
			return;
		}

		// A fresh activation records the current limit as the base for stacking.
		_orgMaxDropAmount = _maxDropAmount;
		_currentDroppedAmount = 0;

		_isDuringFirstDetect = true;
		_nOfEatenElement = 0;

		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.startDropGemEvent += StartDropGemFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		_isDuringFirstDrop = true;
    }
    protected override void _DeActivate() {
		_maxDropAmount = _orgMaxDropAmount;
		_currentDroppedAmount = 0;

		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.startDropGemEvent -= StartDropGemFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
       
    }

    private void StartDropGemFunc() {
		// With _firstDropOnly set, later drop starts in the same moved round return before
		// recolouring anything.
		if (_firstDropOnly && !_isDuringFirstDrop) {
			return;
		}
		_isDuringFirstDrop = false;

		// A limit of -1 recolours every falling gem; otherwise recolouring stops once the limit
		// is reached.
		if (_orgMaxDropAmount == -1 || _currentDroppedAmount < _maxDropAmount) {
			// Only gems positioned above this y value are touched. The threshold rises by
			// puzzleWorldWidth for each vertical line beyond five.
			float maxHeight = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
			// The limit is rechecked for each gem. With a limit of 2, only the first two
			// qualifying gems met, scanning from the highest index down, change.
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
		// Rounds without a move keep the count and the first-drop flag, so the limit holds until
		// the player moves.
		if (Puzzle.protectedData.haveMoved) {
			_currentDroppedAmount = 0;
			_isDuringFirstDetect = true;
			_nOfEatenElement = 0;
			_isDuringFirstDrop = true;
		}
    }

	private void ChangeGemElement(PuzzleGem puzzleGem, int[] elementArray, bool changeToLv2) {
		// Integer Random.Range excludes its max, so any entry of the array can be picked.
		int toElement = elementArray[UnityEngine.Random.Range(0, elementArray.Length)];
		toElement = toElement == 0 ? puzzleGem.element : toElement;

		puzzleGem.element = toElement;
		// Level is raised to 2 when requested and otherwise left as it was.
		if (changeToLv2) {
			puzzleGem.gemLv = 2;
		}
		puzzleGem.UpdateAppearance((int)(HashTagToAppearance.change));
		// Race conversion first deactivates any existing race and weaken statuses and removes the
		// suck-damage bomb, then adds the new race status.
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
