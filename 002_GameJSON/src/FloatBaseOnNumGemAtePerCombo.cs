/*
 * Counts combos of at least _num gems, optionally only of listed elements, and maps the count to a
 * float clamped between _baseValue and _maxValue. EatComboFunc raises _numComboAte.
 * _numComboAteActual, the count Value reads, follows it at once, or with _delayUntilEndRound only
 * when EndWholeRoundFunc copies it over. Round-end handling runs only after a move or a reduced
 * enemy round, and there the count is cleared unless _accumed keeps it across rounds.
 */
using System;
using UnityEngine;
using OBDEZA;

public class FloatBaseOnNumGemAtePerCombo : FloatInterface {
	MIntParam _e_maxNum = new MIntParam();
	int _maxNum { get { return _e_maxNum.Value; } set { _e_maxNum.Value = value; } }
	MIntParam _e_num = new MIntParam();
	int _num { get { return _e_num.Value; } set { _e_num.Value = value; } }
	MIntParam _e_numComboRequired = new MIntParam();
	int _numComboRequired { get { return _e_numComboRequired.Value; } set { _e_numComboRequired.Value = value; } }
	MIntParam[] _element;
	MIntParam[] _overrideNumCombo;
	/// <summary>
	/// _numComboAte is the running count and _numComboAteActual the one Value uses; both are
	/// exposed as public properties.
	/// </summary>
	MIntParam _e_numComboAte = new MIntParam();
	MIntParam _e_numComboAteActual = new MIntParam();
	public int _numComboAte { get { return _e_numComboAte.Value; } set { _e_numComboAte.Value = value; } }
	public int _numComboAteActual { get { return _e_numComboAteActual.Value; } set { _e_numComboAteActual.Value = value; } }
	bool _isDuringFirstDetect = true;
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly bool _isAboveValid;
	readonly bool _reverseValidity;
	readonly bool _delayUntilEndRound;
	readonly float _baseValue;
	readonly float _rate;
	public readonly float _maxValue;
	public bool _accumed;
	float[] _overrideRate;
	public FloatBaseOnNumGemAtePerCombo(float baseValue, float rate, float maxValue, int num, int[] element = null, bool isCountFirstDetect = true, bool isCountDropCombo = true, bool isAboveValid = true, int numComboRequired = 1, bool reverseValidity = false, int[] overrideNumCombo = null, bool accumed = false, bool delayUntilEndRound = false, float[] overrideRate = null) {
		_delayUntilEndRound = delayUntilEndRound;
		_accumed = accumed;
		_baseValue = baseValue;
		_rate = rate;
		_maxValue = maxValue;
		_num = num;
		_maxNum = 0;
		_numComboAte = 0;
		_numComboAteActual = 0;
		ArrayLib.ToMHMIntParamArray(element, ref _element);
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_isAboveValid = isAboveValid;
		_numComboRequired = numComboRequired;
		_reverseValidity = reverseValidity;
		ArrayLib.ToMHMIntParamArray(overrideNumCombo, ref _overrideNumCombo);
		_overrideRate = overrideRate;
	}
    protected override void _Activate()
    {
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
		_isDuringFirstDetect = true;
    }


	protected override void _DeActivate()
    {
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
    }

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		bool check = false;
		if (_isDuringFirstDetect) {
			// The phase flag is set on activation and at round end and cleared by the event before
			// new gems move down; it chooses which count flag applies.
			check = _isCountFirstDetect;
		} else {
			check = _isCountDropCombo;
		}
		if (check) {
			if (numEaten >= _num) {
				// _maxNum keeps the largest qualifying combo size seen.
				if (numEaten > _maxNum) {
					_maxNum = numEaten;
				}
				// An empty element list counts a qualifying combo of any element.
				if (_element.Length == 0) {
					_numComboAte++;
					if (!_delayUntilEndRound) {
						_numComboAteActual = _numComboAte;
					}
				} else {
                    int[] elementArray = null;
                    // On each qualifying combo the element list is copied to a plain int array
                    // before the membership check.
                    ArrayLib.ToIntArray(_element, ref elementArray);
                    if (elementArray.Contains(element)) {
						_numComboAte++;
						if (!_delayUntilEndRound) {
							_numComboAteActual = _numComboAte;
						}
					}
				}
			}
		}
	}
	void EventCalledBeforeNewGemMoveDownFunc() {
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc() {
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) {
			if (_delayUntilEndRound) {
				// The copy comes before the reset, so with _accumed the delayed count carries into
				// the next round.
				_numComboAteActual = _numComboAte;
			}
			if (!_accumed) {
				_numComboAte = 0;
				_numComboAteActual = 0;
			}
			_isDuringFirstDetect = true;
			// The hint is checked after the reset, against the value the next round starts with.
			if (_playerMonsterInstance != null && Value >= _maxValue) {
				SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
			}
		}
	}
    public override float Value
    {
        get
        {
			if (_overrideRate != null) {
				// An override table is indexed by the count clamped between 0 and its last index.
				return _overrideRate [Mathf.Clamp (_numComboAteActual, 0, _overrideRate.Length - 1)];
			}
			// With base 1, rate 0.25 and max 2, three combos give 1.75 and five give 2.25, clamped
			// to 2. A negative rate cannot take the value below base.
			return Mathf.Clamp(_baseValue + _rate * _numComboAteActual, _baseValue, _maxValue);
        }
    }
}
