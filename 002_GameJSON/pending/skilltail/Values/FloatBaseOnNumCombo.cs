using UnityEngine;

/// <summary>
/// The value is rates[number of combos made this round] (the last entry past the end); the count
/// resets at round end. isCountFirstDetect / isCountDropCombo choose which combos count.
/// </summary>
public class FloatBaseOnNumCombo : FloatInterface
{
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly float[] _rates;
	bool _isDuringFirstDetect = true;
	int _comboCount;

	public FloatBaseOnNumCombo(bool isCountFirstDetect, bool isCountDropCombo, float[] rates)
	{
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_rates = rates;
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
		_comboCount = 0;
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
		get { return FloatRateHelper.Rate(_comboCount, _rates, 1f, 0f, 1f); }
	}
}
