/*
 * Counts the gems eaten this round in combos of the listed elements, split by level, and maps that
 * gem total to a float. EatComboFunc adds to _achievedNum only in an enabled phase. The
 * first-detect phase is set on activation and at round end; the drop-combo phase starts once
 * FirstGemMoveDownFunc clears the flag. EndWholeRoundFunc resets the phase and the total at every
 * round end.
 */
using System;
using UnityEngine;
using OBDEZA;

public class FloatBaseOnNumElementGemErase : FloatInterface {
	MIntArray _element;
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
	MFloatParam _e_baseValue = new MFloatParam();
	float _baseValue { get { return _e_baseValue.Value; } set { _e_baseValue.Value = value; } }
	MFloatParam _e_multiplier = new MFloatParam();
	float _multiplier { get { return _e_multiplier.Value; } set { _e_multiplier.Value = value; } }
	MFloatParam _e_maxValue = new MFloatParam();
	MFloatParam[] _overrideRate;
	float _maxValue { get { return _e_maxValue.Value; } set { _e_maxValue.Value = value; } }
	MIntParam _e_achievedNum = new MIntParam();
	int _achievedNum { get { return _e_achievedNum.Value; } set { _e_achievedNum.Value = value; } }
	// starValue / comboValue (team skill 628 passes 0.02 and 0.5): no reader, no other class and no
	// comment in the tree says how they enter Value (gems are counted, not stars or combos), so they
	// change nothing.
	public FloatBaseOnNumElementGemErase(int[] element, bool isCountFirstDetect = true, bool isCountDropCombo = false, bool isCountLv1Gem = true, bool isCountLv2Gem = true, float[] overrideRate = null, float baseValue = 1f, float multiplier = 1f, float maxValue = 2f, float starValue = 0f, float comboValue = 0f) {
		if (element == null) {
			// A null list counts elements 1 through 6.
			_element = new MIntArray(new int[]{1, 2, 3, 4, 5, 6});
		} else {
			_element = new MIntArray(element);
		}
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_isCountLv1Gem = isCountLv1Gem;
		_isCountLv2Gem = isCountLv2Gem;
		_overrideRate = ArrayLib.ToMHMFloatParamArray(overrideRate);
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;


	}
    protected override void _Activate()
    {
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		_isDuringFirstDetect = true;
		_achievedNum = 0;
    }


	/// <summary>
	/// Unlike _Activate, deactivation leaves _achievedNum as it is; the next _Activate zeroes it.
	/// </summary>
	protected override void _DeActivate()
    {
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
			// Only the combo's element is checked, not the elements of the gems in eatenGem.
			if (_element.IndexOf(element) != -1) {
				if (_isCountLv1Gem) {
					// Level 1 gems are the combo size minus its level 2 gems. A 5-gem combo with 2
					// level 2 gems adds 3 here and 2 below, so 5 with both flags on.
					_achievedNum += numEaten - numEatenLv2;
				}
				if (_isCountLv2Gem) {
					_achievedNum += numEatenLv2;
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
			// With an override table the gem total indexes it, clamped to the last entry.
			if (_overrideRate != null && _overrideRate.Length > 0) {
				if (_achievedNum >= _overrideRate.Length) {
					result = _overrideRate [_overrideRate.Length - 1].Value;
				} else {
					result = _overrideRate [_achievedNum].Value;
				}
			} else {
				// With the defaults (base 1, multiplier 1, max 2), a single gem already reaches
				// the cap of 2.
				result = Mathf.Min(_baseValue + _multiplier * _achievedNum, _maxValue);
			}
			return result;
        }
    }
}
