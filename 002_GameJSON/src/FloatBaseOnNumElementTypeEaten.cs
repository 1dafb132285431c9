/*
 * Records which of the configured elements were erased during the current whole round, and turns
 * the number of distinct ones into a float. eatComboEvent adds elements to a set.
 * eventCalledBeforeNewGemMoveDown ends the first-detect phase, and endWholeRoundEvent resets the
 * set and the phase for the next round. Value can be read at any time and reflects the set so far.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts how many of the listed elements were erased this round (each element once) and returns
/// levelPerEating[count] (the last entry past the end).
/// </summary>
public class FloatBaseOnNumElementTypeEaten : FloatInterface
{
	readonly int[] _elements;
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly float[] _levelPerEating;
	readonly HashSet<int> _eaten = new HashSet<int>();
	bool _isDuringFirstDetect = true;

	public FloatBaseOnNumElementTypeEaten(int[] elements, bool isCountFirstDetect = true, bool isCountDropCombo = true, float[] levelPerEating = null)
	{
		// A null list counts elements 1 through 6.
		_elements = elements ?? new int[] { 1, 2, 3, 4, 5, 6 };
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_levelPerEating = levelPerEating;
	}

	protected override void _Activate()
	{
		_eaten.Clear();
		_isDuringFirstDetect = true;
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
		_eaten.Clear();
		_isDuringFirstDetect = true;
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// The phase flag picks which setting applies: combos before the first refill count only if
		// isCountFirstDetect is set, and later cascade combos only if isCountDropCombo is set. The
		// set ignores repeats, so erasing element 2 three times still counts as one.
		if ((_isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo) && System.Array.IndexOf(_elements, element) != -1)
		{
			_eaten.Add(element);
		}
	}

	public override float Value
	{
		get { return FloatRateHelper.Rate(_eaten.Count, _levelPerEating, 0f, 1f, _elements.Length); }
	}
}
