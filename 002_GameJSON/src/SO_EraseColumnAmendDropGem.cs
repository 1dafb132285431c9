/*
 * Records columns in which a combo of a listed element cleared at least _numPerLine gems, then
 * makes new gems dropping into those columns take the target element. EatComboFunc records the
 * columns. During the first detection only, EventCalledBeforeNewGemMoveDownFunc adds to the
 * board's forced-drop counts. StartDropGemFunc ends the first detection and, for each recorded
 * column, swaps element and level between a drop gem and a random drop gem of the target element,
 * then clears the columns. The drop-gem lists and flags are static members of
 * EraseColumnAmendDropGemPS_V2, so every swap keeps those lists grouped by element.
 */
using UnityEngine;
using System.Collections.Generic;

public class SO_EraseColumnAmendDropGem : SkillOutcome {
	/// <summary>
	/// Numeric settings are held in OBDEZA.MIntParam objects and read and written only through the
	/// private properties below.
	/// </summary>
	private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_numPerLine = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_dropElement = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam[] _eraseElement;
	private OBDEZA.MIntParam _e_nOfDropGem = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_maxNOfDropGem = new OBDEZA.MIntParam();
	private bool _isHaveSameGroupID;
	
	//備份用
	private bool _isDuringFirstDetect = true;
	/// <summary>
	/// Columns (xPos values) that qualified this round, each stored once; cleared after their drop
	/// gems have been changed.
	/// </summary>
	private List<int> _columnIndices = new List<int>();
	private PlayerMonsterInstance _playerMonsterInstance;
	private readonly bool _isCountFirstDetect;
	private readonly bool _isCountDropCombo;
	public PassiveSkill2.GroupId groupId;

	//以基於同技能的掉落消珠的起始消落位置
	private int _dropGemStartColumnIndex = 0;
	private bool _isLv2;
	private int _toRace;

	public SO_EraseColumnAmendDropGem(int id, int[]eraseElement, int toElement, int numPerLine = 4, bool isCountFirstDetect = true, bool isCountDropCombo = false, int nOfDropGem = 1, int maxNOfDropGem = 4, bool isLv2 = false, int toRace = 0) {
		_isLv2 = isLv2;
		_id = id;
		_toRace = toRace;
		// A null or empty list means elements 1 through 6 all count.
		if(eraseElement == null || eraseElement.Length == 0) {
			eraseElement = new int[]{1, 2, 3, 4, 5, 6};
		}
		_eraseElement = new OBDEZA.MIntParam[eraseElement.Length];
		for(int i = 0; i < _eraseElement.Length; i++) {
			_eraseElement[i] = new OBDEZA.MIntParam();
			_eraseElement[i].Value = eraseElement[i];
		}
		_toElement = toElement;
		_numPerLine = numPerLine;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_nOfDropGem = nOfDropGem;
		_maxNOfDropGem = maxNOfDropGem;
		// Matched against the leader's and helper's passive skills in _Activate to count how many
		// of them carry this group.
		groupId = PassiveSkill2.GroupId.EraseLinearAmendDropGemPS;
	}

	private int _id {
		get {return _e_id.Value;}
		set {_e_id.Value = value;}
	}
	private int _numPerLine {
		get {return _e_numPerLine.Value;}
		set {_e_numPerLine.Value = value;}
	}
	private int _toElement {
		get {return _e_dropElement.Value;}
		set {_e_dropElement.Value = value;}
	}
	private int _nOfDropGem {
		get {return _e_nOfDropGem.Value;}
		set {_e_nOfDropGem.Value = value;}
	}
	private int _maxNOfDropGem {
		get {return _e_maxNOfDropGem.Value;}
		set {_e_maxNOfDropGem.Value = value;}
	}

	protected override void _Activate() {
		// Reset first because SetDropGemStartColumnIndex only increments. Example: only the leader
		// carries a skill of this group, giving 1; both leader and helper carry one, giving 2.
		_dropGemStartColumnIndex = 0;
		SetDropGemStartColumnIndex(Labyrinth.leaderPassiveSkill);
		SetDropGemStartColumnIndex(Labyrinth.helperPassiveSkill);

		_isDuringFirstDetect = true;
		_columnIndices.Clear();

		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}
	protected override void _DeActivate() {
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

		_isDuringFirstDetect = true;
		_columnIndices.Clear();

		EraseColumnAmendDropGemPS_V2.ResetDropGemsList();
	}
	private void SetDropGemStartColumnIndex(PassiveSkill2 ps) {
		if(ps != null) {
			if(ps is MultiPassiveSkill) {
			// A multi-skill adds at most one, however many of its parts share the group.
			foreach(PassiveSkill2 ps12 in (ps as MultiPassiveSkill)._passiveSkillArray) {
				if(ps12.groupId == groupId) {
					_dropGemStartColumnIndex++;
					break;
				}
			}
			}else if(ps.groupId == groupId) {
				_dropGemStartColumnIndex++;
			}
		}
	}
	/// <summary>
	/// During the first detection a combo counts only if _isCountFirstDetect is set; after drops
	/// have started, only if _isCountDropCombo is set.
	/// </summary>
	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		bool isCondition = false;
		if(_isDuringFirstDetect) {
			if(_isCountFirstDetect) {isCondition = true;}
		} else {
			if(_isCountDropCombo) {isCondition = true;}
		}
		//判斷是第一次消寶珠，還是counter消寶珠
		if(isCondition) {
			bool isValidMatch = false;
			for(int i = 0; i < _eraseElement.Length; i++) {
				if(element == _eraseElement[i].Value) {
					isValidMatch = true;
					break;
				}
			}
			if(isValidMatch) {
				Dictionary<int, int> xPosGemCount = new Dictionary<int, int>();
				// eatenGem may be padded, so counting stops at the first null entry.
				for(int i = 0; i < eatenGem.Length; i++) {
					if(eatenGem[i] == null) {
						break;
					} else {
						int xPos = eatenGem[i].xPos;
						if(xPosGemCount.ContainsKey(xPos)) {
							xPosGemCount[xPos]++;
						} else {
							xPosGemCount.Add(xPos, 1);
						}
					}
				}

				// Example: with _numPerLine 4, a combo of four gems at xPos 2 and one at xPos 3
				// records column 2 only.
				foreach(int i in xPosGemCount.Keys) {
					if(xPosGemCount[i] >= _numPerLine) {
						if(!_columnIndices.Contains(i)) {
							_columnIndices.Add(i);
						}
					}
				}
				xPosGemCount.Clear();
				xPosGemCount = null;
			}
		}
	}
	/// <summary>
	/// Adds this round's forced drops to the level-2 or level-1 queue of the target element. The
	/// addition is capped so the total queued over all elements does not pass _maxNOfDropGem per
	/// recorded column.
	/// </summary>
	private void EventCalledBeforeNewGemMoveDownFunc() {
		if(_isDuringFirstDetect) {
			if(_isLv2) {
				int queuedDropCount = 0;
				for(int i = 0; i < Puzzle.protectedData.mustDropNumOfLv2.Length; i++){queuedDropCount += Puzzle.protectedData.mustDropNumOfLv2[i];}
				// Example: 2 columns, _nOfDropGem 1, _maxNOfDropGem 4 and 7 already queued: 2 + 7
				// > 8, so only 8 - 7 = 1 is added; with 0 queued, 2 is added. Mathf.Max keeps the
				// addition at zero when the queue is already over the cap.
				if(_nOfDropGem * _columnIndices.Count + queuedDropCount > _maxNOfDropGem * _columnIndices.Count) {
					Puzzle.protectedData.mustDropNumOfLv2[_toElement] += Mathf.Max(0, _maxNOfDropGem * _columnIndices.Count - queuedDropCount);
				} else {
					Puzzle.protectedData.mustDropNumOfLv2[_toElement] += _columnIndices.Count * _nOfDropGem;
				}
			} else {
				int queuedDropCount = 0;
				for(int i = 0; i < Puzzle.protectedData.mustDropNumOfLv1.Length; i++){queuedDropCount += Puzzle.protectedData.mustDropNumOfLv1[i];}
				if(_nOfDropGem * _columnIndices.Count + queuedDropCount > _maxNOfDropGem * _columnIndices.Count) {
					Puzzle.protectedData.mustDropNumOfLv1[_toElement] += Mathf.Max(0, _maxNOfDropGem * _columnIndices.Count - queuedDropCount);
				} else {
					Puzzle.protectedData.mustDropNumOfLv1[_toElement] += _columnIndices.Count * _nOfDropGem;
				}
			}
		}
	}
	/// <summary>
	/// Clearing the flag here moves EatComboFunc into the drop-combo phase and stops further
	/// queuing before new gems move down.
	/// </summary>
	private void StartDropGemFunc() {
		_isDuringFirstDetect = false;
		if(_columnIndices.Count > 0) {
			EraseColumnAmendDropGemPS_V2.SetDropGemsList();
			// With no drop gem of the target element to swap from, the method returns before
			// touching the board.
			if(EraseColumnAmendDropGemPS_V2._dropGemsList[_toElement].Count == 0) {
				return;
			}
			for(int i = 0; i < _nOfDropGem; i++) {
				for(int j = 0; j < _columnIndices.Count; j++) {
					// Scans each recorded column from the bottom row upward and stops at the first
					// drop gem, or at the first index outside the board.
					for(int k = 0; k < Puzzle.vertLineCount; k++) {
						int index = (Puzzle.vertLineCount - 1 - k) * 6 + _columnIndices[j];
						if(IsGemIndexValid(index)) {
							if(EraseColumnAmendDropGemPS_V2._isDropGem[index]) {
								// Moves up (i + _dropGemStartColumnIndex) rows from that drop gem,
								// so each repeat i reaches a different row. Example: i 0 with a
								// start of 1 goes one row, 6 indices, up.
								index -= 6 * (i + _dropGemStartColumnIndex);
								if(IsGemIndexValid(index)) {
									PuzzleGem puzzleGem = Puzzle.instance.puzzleGems[index];
									if(puzzleGem.element != _toElement) {
										int removeQuantity = 1;
										// Draws one random gem from the target element's drop
										// list; if the draw comes back short, no swap happens.
										PuzzleGem[] arrayShuffled = RandLib.Shuffle<PuzzleGem>(
											EraseColumnAmendDropGemPS_V2._dropGemsList[_toElement], 
											removeQuantity, 
											7
										);
										if(arrayShuffled.Length == removeQuantity) {
											PuzzleGem puzzleGem1 = arrayShuffled[0];
											// Both gems leave their element lists before the swap,
											// and only the donor is put back under its new
											// element, so the changed gem is not drawn again.
											EraseColumnAmendDropGemPS_V2._dropGemsList[puzzleGem.element].Remove(puzzleGem);
											EraseColumnAmendDropGemPS_V2._dropGemsList[puzzleGem1.element].Remove(puzzleGem1);
											ExchangeDropGemElementAndLv(puzzleGem, puzzleGem1);
											if(_toRace != 0) {
												GemStatus gemStatus = new RaceGemStatus(_toRace);
												puzzleGem.AddStatus(gemStatus);
											}
											EraseColumnAmendDropGemPS_V2._dropGemsList[puzzleGem1.element].Add(puzzleGem1);
										}
										for(int m = 0; m < arrayShuffled.Length; m++) {
											arrayShuffled[m] = null;
										}
									} else {
										// A gem already of the target element is taken off its
										// list so a later swap cannot take its element away.
										EraseColumnAmendDropGemPS_V2._dropGemsList[_toElement].Remove(puzzleGem);
									}
									if(_toRace != 0) {
										GemStatus gemStatus = new RaceGemStatus(_toRace);
										puzzleGem.AddStatus(gemStatus);
									}
								}
								// Only the lowest drop gem in each column is used per repeat.
								break;
							}
						}else{
							break;
						}
					}
				}
			}
			// Cleared after use so the next round starts with no recorded columns.
			_columnIndices.Clear();
		}
	}
	private void EndWholeRoundFunc() {
	}

	/// <summary>
	/// Accepts 0 up to Puzzle.numOfPuzzleGem - 1.
	/// </summary>
	private bool IsGemIndexValid(int index) {
		return index >= 0 && index < Puzzle.numOfPuzzleGem;
	}
	/// <summary>
	/// Swaps element and level between two gems, then refreshes both so their appearance matches
	/// the new values.
	/// </summary>
	private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2) {
		int tempElement = puzzleGem1.element;
		int tempLv = puzzleGem1.gemLv;
		puzzleGem1.element = puzzleGem2.element;
		puzzleGem1.gemLv = puzzleGem2.gemLv;
		puzzleGem2.element = tempElement;
		puzzleGem2.gemLv = tempLv;
		puzzleGem1.UpdateAppearance(64);
		puzzleGem2.UpdateAppearance(64);
	}
}
