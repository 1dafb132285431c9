using UnityEngine;

/// <summary>
/// Counts the race gems (gems with a RaceGemStatus of one of the races) of the listed elements
/// (any when null) erased this round, and turns the count into a value (override table, or base +
/// multiplier x count up to maxValue). Resets at round end.
/// </summary>
public class FloatBaseOnNumRaceGemEaten : FloatInterface
{
	readonly int[] _elements;
	readonly int[] _races;
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly float[] _overrideRate;
	readonly float _baseValue;
	readonly float _multiplier;
	readonly float _maxValue;
	bool _isDuringFirstDetect = true;
	int _achievedNum;

	public FloatBaseOnNumRaceGemEaten(int[] elements, int[] races, bool isCountFirstDetect = true, bool isCountDropCombo = true,
		float[] overrideRate = null, float baseValue = 1f, float multiplier = 1f, float maxValue = 2f)
	{
		_elements = elements;
		_races = races;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_overrideRate = overrideRate;
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;
	}

	protected override void _Activate()
	{
		_isDuringFirstDetect = true;
		_achievedNum = 0;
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
		_achievedNum = 0;
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (!(_isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo)) return;
		if (_elements != null && System.Array.IndexOf(_elements, element) == -1) return;
		if (eatenGem == null) return;
		for (int i = 0; i < eatenGem.Length; i++)
		{
			PuzzleGem gem = eatenGem[i];
			if (gem == null || !gem.HaveStatus<RaceGemStatus>()) continue;
			if (_races == null || System.Array.IndexOf(_races, gem.GetStatus<RaceGemStatus>().GetRace()) != -1)
			{
				_achievedNum++;
			}
		}
	}

	public override float Value
	{
		get { return FloatRateHelper.Rate(_achievedNum, _overrideRate, _baseValue, _multiplier, _maxValue); }
	}
}
