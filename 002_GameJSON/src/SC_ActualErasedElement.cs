using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Valid when gems of the listed element(s) were actually erased during the current round (first
/// detection and drop combos alike). With several elements, every one of them must have been
/// erased. The counts reset at the end of each whole round.
/// </summary>
public class SC_ActualErasedElement : SkillConditionDuringComboRound
{
	readonly int[] _elements;
	readonly bool _displayHint;
	readonly HashSet<int> _erased = new HashSet<int>();

	public SC_ActualErasedElement(int element, bool displayHint = false)
		: this(new int[] { element }, displayHint)
	{
	}

	public SC_ActualErasedElement(int[] elements, bool displayHint = false)
	{
		_elements = elements ?? new int[0];
		_displayHint = displayHint;
	}

	protected override void _Activate()
	{
		_erased.Clear();
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		if (_displayHint)
		{
			InitFaceHintEvent();
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		if (_displayHint)
		{
			RemoveFaceHintEvent();
		}
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (numEaten > 0)
		{
			_erased.Add(element);
		}
	}

	void EndWholeRoundFunc()
	{
		_erased.Clear();
	}

	public override int GetInt()
	{
		int count = 0;
		for (int i = 0; i < _elements.Length; i++)
		{
			if (_erased.Contains(_elements[i])) count++;
		}
		return count;
	}

	public override bool IsValid()
	{
		if (_elements.Length == 0) return false;
		return GetInt() == _elements.Length;
	}
}
