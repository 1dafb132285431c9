using UnityEngine;

/// <summary>
/// Counts the combos of the current round (any element, or no heart combos with excludeHeart).
/// Valid when the count reaches requiredNum (exactly requiredNum without isAboveOK); isReverse
/// negates. isCountFirstDetect / isCountDropCombo choose which combos count. The count resets at
/// the end of each whole round. GetInt returns the count.
/// </summary>
public class SC_NumComboAte : SkillConditionDuringComboRound
{
	public enum DisplayHintColor
	{
		NORMAL = 0,
		RED = 1,
		BLUE = 2,
	}

	readonly int _requiredNum;
	readonly bool _isCountDropCombo;
	readonly bool _isAboveOK;
	readonly bool _isReverse;
	readonly bool _isCountFirstDetect;
	readonly bool _excludeHeart;
	readonly bool _displayHint;
	public readonly DisplayHintColor _hintColor;
	int _achievedNum;
	bool _isDuringFirstDetect = true;

	public SC_NumComboAte(int requiredNum, bool isCountDropCombo = true, bool isAboveOK = true, bool isReverse = false,
		bool isCountFirstDetect = true, bool excludeHeart = false, bool displayHint = false, DisplayHintColor hintColor = DisplayHintColor.NORMAL)
	{
		_requiredNum = requiredNum;
		_isCountDropCombo = isCountDropCombo;
		_isAboveOK = isAboveOK;
		_isReverse = isReverse;
		_isCountFirstDetect = isCountFirstDetect;
		_excludeHeart = excludeHeart;
		_displayHint = displayHint;
		_hintColor = hintColor;
	}

	protected override void _Activate()
	{
		_achievedNum = 0;
		_isDuringFirstDetect = true;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		if (_displayHint)
		{
			InitFaceHintEvent();
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		if (_displayHint)
		{
			RemoveFaceHintEvent();
		}
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		bool count = _isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo;
		if (!count) return;
		if (_excludeHeart && element == (int)Element.ID.HEART) return;
		_achievedNum++;
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		_achievedNum = 0;
		_isDuringFirstDetect = true;
	}

	public override int GetInt()
	{
		return _achievedNum;
	}

	public override bool IsValid()
	{
		bool ok = _isAboveOK ? _achievedNum >= _requiredNum : _achievedNum == _requiredNum;
		return _isReverse ? !ok : ok;
	}
}
