/*
 * Counts the combos this round whose element is in _countElement and that eat at least
 * _requireNumGemPerCombo gems, and maps that count to a float. EatComboFunc does the counting.
 * _isDuringFirstDetect is set while combos are detected before new gems move down and is cleared
 * by FirstGemMoveDownFunc; the two count flags decide which phase counts. Every round end resets
 * the phase and the count, whether or not the player moved.
 */
using System;
using UnityEngine;
using OBDEZA;

public class FloatBaseOnNumElementCombo : FloatInterface {
	MIntArray _countElement;
	MBoolParam _e_isDuringFirstDetect = new MBoolParam(true);
	bool _isDuringFirstDetect { get { return _e_isDuringFirstDetect.Value; } set { _e_isDuringFirstDetect.Value = value; } }
	MBoolParam _e_isCountFirstDetect = new MBoolParam(false);
	bool _isCountFirstDetect { get { return _e_isCountFirstDetect.Value; } set { _e_isCountFirstDetect.Value = value; } }
	MBoolParam _e_isCountDropCombo = new MBoolParam(false);
	bool _isCountDropCombo { get { return _e_isCountDropCombo.Value; } set { _e_isCountDropCombo.Value = value; } }
	MFloatParam _e_baseValue = new MFloatParam();
	float _baseValue { get { return _e_baseValue.Value; } set { _e_baseValue.Value = value; } }
	MFloatParam _e_multiplier = new MFloatParam();
	float _multiplier { get { return _e_multiplier.Value; } set { _e_multiplier.Value = value; } }
	MFloatParam[] _overrideRate;
	MIntParam _e_achievedNum = new MIntParam();
	int _achievedNum { get { return _e_achievedNum.Value; } set { _e_achievedNum.Value = value; } }
	MIntParam _e_requireNumGemPerCombo = new MIntParam();
	int _requireNumGemPerCombo { get { return _e_requireNumGemPerCombo.Value; } set { _e_requireNumGemPerCombo.Value = value; } }
	public FloatBaseOnNumElementCombo(int[] countElement, bool isCountFirstDetect = true, bool isCountDropCombo = false, float[] overrideRate = null, float baseValue = 1f, float multiplier = 1f, int requireNumGemPerCombo = 1) {
		if (countElement == null) {
			// A null list counts elements 1 through 6.
			_countElement = new MIntArray(new int[]{1, 2, 3, 4, 5, 6});
		} else {
			_countElement = new MIntArray(countElement);
		}
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_overrideRate = ArrayLib.ToMHMFloatParamArray(overrideRate);
		_baseValue = baseValue;
		_multiplier = multiplier;
		_requireNumGemPerCombo = requireNumGemPerCombo;

	}
    protected override void _Activate()
    {
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		_isDuringFirstDetect = true;
		_achievedNum = 0;
    }


	protected override void _DeActivate()
    {
		// Deactivation zeroes the count, so a later activation starts fresh.
		_achievedNum = 0;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
    }

	void EndWholeRoundFunc() {
		_isDuringFirstDetect = true;
		_achievedNum = 0;
	}
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		bool check = false;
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
			// Each qualifying combo adds one whatever its size. With a minimum of 3, combos of 5
			// and 3 gems each count once and a combo of 2 does not.
			if (_countElement.IndexOf(element) != -1) {
				if (numEaten >= _requireNumGemPerCombo) {
					_achievedNum++;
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
			// With an override table the count indexes it, clamped to the last entry.
			if (_overrideRate != null && _overrideRate.Length > 0) {
				if (_achievedNum >= _overrideRate.Length) {
					result = _overrideRate [_overrideRate.Length - 1].Value;
				} else {
					result = _overrideRate [_achievedNum].Value;
				}
			} else {
				// No cap applies here: base 1 and multiplier 0.5 give 2.5 after three combos and
				// keep rising.
				result = _baseValue + _multiplier * _achievedNum;
			}
			return result;
        }
    }
}
