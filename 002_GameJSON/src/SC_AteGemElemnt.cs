using UnityEngine;

/// <summary>
/// Counts the gems of one element erased in the current round. Valid when at least requiredNum
/// were erased; GetInt returns the count, so a skill can scale with it. Resets at round end.
/// </summary>
public class SC_AteGemElemnt : SkillConditionDuringComboRound
{
	readonly int _requiredNum;
	readonly int _element;
	int _count;

	public SC_AteGemElemnt(int requiredNum, int element)
	{
		_requiredNum = requiredNum;
		_element = element;
	}

	protected override void _Activate()
	{
		_count = 0;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == _element)
		{
			_count += numEaten;
		}
	}

	void EndWholeRoundFunc()
	{
		_count = 0;
	}

	public override int GetInt()
	{
		return _count;
	}

	public override bool IsValid()
	{
		return _count >= _requiredNum;
	}
}
