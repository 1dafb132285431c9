using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Valid when every listed element was erased during the first detection of the round (the combos
/// of the player's own move, before new gems fall). Resets at round end.
/// </summary>
public class SC_IsEatenAllElementDuringFirstDetect : SkillConditionDuringComboRound
{
	readonly int[] _elements;
	readonly HashSet<int> _eaten = new HashSet<int>();
	bool _isDuringFirstDetect = true;

	public SC_IsEatenAllElementDuringFirstDetect(int[] elements)
	{
		_elements = elements ?? new int[0];
	}

	protected override void _Activate()
	{
		_eaten.Clear();
		_isDuringFirstDetect = true;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (_isDuringFirstDetect)
		{
			_eaten.Add(element);
		}
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		_eaten.Clear();
		_isDuringFirstDetect = true;
	}

	public override bool IsValid()
	{
		if (_elements.Length == 0) return false;
		for (int i = 0; i < _elements.Length; i++)
		{
			if (!_eaten.Contains(_elements[i])) return false;
		}
		return true;
	}
}
