/*
 * Counts, per whole round, how many columns were cleared by a single combo and exposes that count
 * through Value. Each eatComboEvent groups the combo's gems by colIndex, and every column that
 * reaches gemsPerColumn adds one. eventCalledBeforeNewGemMoveDown ends the first-detect phase, and
 * endWholeRoundEvent sets the count back to zero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the full columns (gemsPerColumn gems of one combo in the same column) of the listed
/// elements (any when null) erased this round and returns rates[count] (the last entry past the
/// end).
/// </summary>
public class FloatBaseOnNumErasedColumn : FloatInterface
{
	readonly float[] _rates;
	readonly int[] _elements;
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly int _gemsPerColumn;
	bool _isDuringFirstDetect = true;
	int _columns;

	public FloatBaseOnNumErasedColumn(float[] rates, int[] elements, bool isCountFirstDetect, bool isCountDropCombo, int gemsPerColumn)
	{
		_rates = rates;
		_elements = elements;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_gemsPerColumn = gemsPerColumn;
	}

	protected override void _Activate()
	{
		_columns = 0;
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
		_columns = 0;
		_isDuringFirstDetect = true;
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// Only the setting for the current phase decides whether the combo counts; a null gem
		// array counts nothing.
		if (!(_isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo) || eatenGem == null) return;
		if (_elements != null && System.Array.IndexOf(_elements, element) == -1) return;
		// Tallies are kept per combo, so gems in the same column from two separate combos never
		// add up. Example: with gemsPerColumn 5, a combo with 5 gems in column 2 and 3 gems in
		// column 4 adds one column.
		Dictionary<int, int> perCol = new Dictionary<int, int>();
		for (int i = 0; i < eatenGem.Length; i++)
		{
			if (eatenGem[i] == null) continue;
			int n;
			perCol.TryGetValue(eatenGem[i].colIndex, out n);
			perCol[eatenGem[i].colIndex] = n + 1;
		}
		foreach (int n in perCol.Values)
		{
			if (n >= _gemsPerColumn) _columns++;
		}
	}

	public override float Value
	{
		get { return FloatRateHelper.Rate(_columns, _rates, 1f, 0f, 1f); }
	}
}
