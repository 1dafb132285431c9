using UnityEngine;

/// <summary>
/// The value is rates[number of combos made this round] (the last entry past the end), or base +
/// multiplier x combos without a table; the count resets at round end (kept with accumed).
/// isCountFirstDetect / isCountDropCombo choose which combos count. With delayUntilEndRound the
/// value only changes once the round has ended (it reads the count of the last round).
/// </summary>
public class FloatBaseOnNumCombo : FloatInterface
{
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly float[] _rates;
	readonly float _baseValue;
	readonly float _multiplier;
	readonly bool _accumed;
	readonly bool _delayUntilEndRound;
	bool _isDuringFirstDetect = true;
	int _comboCount;
	int _lastRoundCount;

	public FloatBaseOnNumCombo(bool isCountFirstDetect, bool isCountDropCombo, float[] rates, float baseValue = 1f, float multiplier = 0f, bool accumed = false, bool delayUntilEndRound = false)
	{
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_rates = rates;
		_baseValue = baseValue;
		_multiplier = multiplier;
		_accumed = accumed;
		_delayUntilEndRound = delayUntilEndRound;
	}

	protected override void _Activate()
	{
		_isDuringFirstDetect = true;
		_comboCount = 0;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
	}

	void EndWholeRoundFunc()
	{
		_isDuringFirstDetect = true;
		_lastRoundCount = _comboCount;
		if (!_accumed)
		{
			_comboCount = 0;
		}
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (_isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo)
		{
			_comboCount++;
		}
	}

	public override float Value
	{
		get
		{
			int count = _delayUntilEndRound ? _lastRoundCount : _comboCount;
			return FloatRateHelper.Rate(count, _rates, _baseValue, _multiplier, float.MaxValue);
		}
	}
}
