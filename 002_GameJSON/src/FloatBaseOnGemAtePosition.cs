/*
 * Tracks which board positions in _positions have had a gem eaten this round, and maps the number
 * of distinct positions reached to a float. EatComboFunc turns each eaten gem's row and column
 * into a position index and records it once in _achievedPositions. It filters by gem level and by
 * phase: combos before new gems move down (first detect) or after (drop combos).
 * FirstGemMoveDownFunc closes the first-detect phase, and EndWholeRoundFunc reopens it and clears
 * the record after a round in which the player moved. The record is created in _Activate, so Value
 * is read after activation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

public class FloatBaseOnGemAtePosition : FloatInterface {
	MBoolParam _e_isDuringFirstDetect = new MBoolParam(false);
	bool _isDuringFirstDetect { get { return _e_isDuringFirstDetect.Value; } set { _e_isDuringFirstDetect.Value = value; } }
	MBoolParam _e_isCountFirstDetect = new MBoolParam(false);
	bool _isCountFirstDetect { get { return _e_isCountFirstDetect.Value; } set { _e_isCountFirstDetect.Value = value; } }
	MBoolParam _e_isCountDropCombo = new MBoolParam(false);
	bool _isCountDropCombo { get { return _e_isCountDropCombo.Value; } set { _e_isCountDropCombo.Value = value; } }
	MBoolParam _e_isCountLv1Gem = new MBoolParam(false);
	bool _isCountLv1Gem { get { return _e_isCountLv1Gem.Value; } set { _e_isCountLv1Gem.Value = value; } }
	MBoolParam _e_isCountLv2Gem = new MBoolParam(false);
	bool _isCountLv2Gem { get { return _e_isCountLv2Gem.Value; } set { _e_isCountLv2Gem.Value = value; } }
	MFloatParam[] _overrideRate;
	int[] _positions;
	MFloatParam _e_baseValue = new MFloatParam();
	float _baseValue { get { return _e_baseValue.Value; } set { _e_baseValue.Value = value; } }
	MFloatParam _e_multiplier = new MFloatParam();
	float _multiplier { get { return _e_multiplier.Value; } set { _e_multiplier.Value = value; } }
	MFloatParam _e_maxValue = new MFloatParam();
	float _maxValue { get { return _e_maxValue.Value; } set { _e_maxValue.Value = value; } }
	List<int> _achievedPositions;
	/// <summary>
	/// When set, the player face hint is shown once every listed position is reached, and hidden at
	/// the next round end where the player moved.
	/// </summary>
	bool _showHintAtMax;
	public FloatBaseOnGemAtePosition(int[] positions, bool isCountFirstDetect = true, bool isCountDropCombo = false, bool isCountLv1Gem = true, bool isCountLv2Gem = true, float[] overrideRate = null, float baseValue = 1f, float multiplier = 1f, float maxValue = 2f, bool showHintAtMax = false) {
		_positions = positions;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_isCountLv1Gem = isCountLv1Gem;
		_isCountLv2Gem = isCountLv2Gem;
		_overrideRate = ArrayLib.ToMHMFloatParamArray(overrideRate);
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;
		_showHintAtMax = showHintAtMax;
	}
    protected override void _Activate()
    {
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		_isDuringFirstDetect = true;
		_achievedPositions = new List<int>();

    }


	protected override void _DeActivate()
    {
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
    }

	void EndWholeRoundFunc() {
		if (Puzzle.protectedData.haveMoved) {
			_isDuringFirstDetect = true;
			_achievedPositions = new List<int>();
			if (_showHintAtMax) {
				SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
			}
		}
	}
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		bool check = false;
		// The phase flag chooses which of the two count flags applies to this combo.
		if (_isDuringFirstDetect) {
			if (_isCountFirstDetect) {
				check = true;
			}
		} else {
			if (_isCountDropCombo) {
				check = true;
			}
		}
		if (check) {
			for (int i = 0; i < numEaten; i ++) {
                int positionIndex = eatenGem[i].detectedRowIndex * 6 + eatenGem[i].colIndex;
                if (Puzzle.vertLineCount > 6) {
                    positionIndex -= 18;
                }
                if (_positions.Contains(positionIndex) && !_achievedPositions.Contains(positionIndex)) {
                    // A gem counts only if its level is 1 or 2 and that level is enabled. Each
                    // position is added at most once per round, so the count never exceeds the
                    // number of distinct listed positions.
                    if (_isCountLv1Gem && eatenGem[i].gemLv == 1 && !_achievedPositions.Contains(positionIndex)) {
                        _achievedPositions.Add(positionIndex);
                        // The hint fires only on the add that makes the count equal the number of
                        // listed positions.
                        if (_showHintAtMax && _achievedPositions.Count == _positions.Length) {
                            SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
                        }
                    }

                    if (_isCountLv2Gem && eatenGem[i].gemLv == 2 && !_achievedPositions.Contains(positionIndex)) {
                        _achievedPositions.Add(positionIndex);
                        if (_showHintAtMax && _achievedPositions.Count == _positions.Length) {
                            SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
                        }
                    }

                }
			}
		}
	}

	void FirstGemMoveDownFunc() {
		_isDuringFirstDetect = false;
	}
	public override float Value
    {
        get
        {
			float result;
			// With an override table, the count indexes it and counts past the end reuse the last
			// entry.
			if (_overrideRate != null && _overrideRate.Length > 0) {
				if (_achievedPositions.Count >= _overrideRate.Length) {
					result = _overrideRate [_overrideRate.Length - 1].Value;
				} else {
					result = _overrideRate [_achievedPositions.Count].Value;
				}
			} else {
				// With the defaults (base 1, multiplier 1, max 2), one position gives 2 and three
				// positions also give 2.
				result = Mathf.Min(_baseValue + _multiplier * _achievedPositions.Count, _maxValue);
			}
			return result;
        }
    }
}
